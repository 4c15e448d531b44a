/*
 * MonoBehaviour-side component that gives the attack states access to the character: animator,
 * audio, stamina, animator listeners, equipped weapon and its balance record. Initialize replaces
 * the serialized AttacksManager with a live one built from it and wraps the damage receiver's
 * block module. LateUpdate then drives the manager every frame, and Attack forwards requests to
 * it. SetWeapon refreshes the weapon, balance and durability record. GetHitted and GetHittedAll
 * find targets with sphere casts reaching the balance's AttackDistance.
 */
using Game.Attack;
using Game.Character.PersonEquip;
using Game.CombatSystem;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Environment;
using Game.Player;
using Patterns.Portable.SimpleStateMachine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Character.PlayerAttack
{
    public class HumanoidAttack : LogicComponent<PlayerObject>
    {
	    public const string AnimatorAttackTrigger = "AttackTrigger";
	    public const string AttackStartState = "AttackStart";
        public const string AttackSpeedModifier = "AttackSpeedModifier";
        /// <summary>
        /// Index of the animator layer that holds attack animations; IsAttackInProgress uses the
        /// same value 1 as a literal.
        /// </summary>
        public const int ATTACK_LAYER = 1;

        [SerializeField] private Animator _animator;
        [SerializeField] protected AudioSource _audioSource;
        public StaminaModule _staminaModule;


        public Weapon EquipedWeapon;
        public ItemRecord EquipedWeaponDurability;
        [SerializeField] public AttacksManager AttacksManager;
        public ComboAnimatorListener _comboAnimatorListener;
        private AttackAnimatorListener _attackAnimatorListener;
        [SerializeField] private Game.Character.PersonEquip.EquipVisualController _visualController;

        /// <summary>
        /// Looks on this object first, then in children. A found animator is cached; a missing one
        /// is searched for again on every access.
        /// </summary>
        public Animator Animator
        {
            get
            {
                if (_animator == null)
                {
                    _animator = GetComponent<Animator>();
                }
                if (_animator == null)
                {
                    _animator = GetComponentInChildren<Animator>();
                }
                return _animator;
            }
        }

        /// <summary>
        /// Adds an AudioSource when none exists, so this never returns null.
        /// </summary>
        public AudioSource AudioSource
        {
            get
            {
                if (_audioSource == null)
                {
                    _audioSource = GetComponent<AudioSource>();
                }
                if (_audioSource == null)
                {
                    _audioSource = gameObject.AddComponent<AudioSource>();
                }
                return _audioSource;
            }
        }

        /// <summary>
        /// May return null when no StaminaModule is on this object; ProcessCombo checks for that.
        /// </summary>
        public StaminaModule StaminaModule
        {
            get
            {
                if (_staminaModule == null)
                {
                    _staminaModule = GetComponent<StaminaModule>();
                }
                return _staminaModule;
            }
        }

        /// <summary>
        /// Adds the listener component if it is missing, so reading this property always leaves one
        /// on the object.
        /// </summary>
        public ComboAnimatorListener ComboAnimatorListener
        {
            get
            {
                if (_comboAnimatorListener == null)
                {
                    _comboAnimatorListener = gameObject.GetComponent<ComboAnimatorListener>();
                }
                if (_comboAnimatorListener == null)
                {
                    _comboAnimatorListener = gameObject.AddComponent<ComboAnimatorListener>();
                }
                return _comboAnimatorListener;
            }
        }

        public AttackAnimatorListener AttackAnimatorListener
        {
            get
            {
                if (_attackAnimatorListener == null)
                {
                    _attackAnimatorListener = gameObject.GetComponent<AttackAnimatorListener>();
                }
                if (_attackAnimatorListener == null)
                {
                    _attackAnimatorListener = gameObject.AddComponent<AttackAnimatorListener>();
                }
                return _attackAnimatorListener;
            }
        }

        /// <summary>
        /// Unlike the listener properties, this can return null.
        /// </summary>
        public EquipVisualController VisualController
        {
            get
            {
                if (_visualController == null)
                {
                    _visualController = GetComponent<EquipVisualController>();
                }
                return _visualController;
            }
        }
        public Ray CurrentCrossHairRay { get; set; }
        /// <summary>
        /// Set by SetWeapon, and null while no weapon is equipped.
        /// </summary>
        public AttackBalance AttackBalance { get; set; }

        #region Common
        /// <summary>
        /// base.Initialize must run first, since the AttacksManager constructor subscribes to
        /// Entity's damage receiver. The old field value becomes the copy its settings come from.
        /// The existing block module is passed through an as-cast, so any other module type arrives
        /// as null.
        /// </summary>
        public override void Initialize(MonoBehaviour mono)
        {
            base.Initialize(mono);
            AttacksManager = new AttacksManager(this, AttacksManager);
            Entity.DamageReciever.Block = new SimpleBlockModule(Entity.DamageReciever, StaminaModule, Entity.DamageReciever.Block as SimpleBlockModule);
        }

        /// <summary>
        /// Runs in LateUpdate, after the frame's Update calls have run.
        /// </summary>
        void LateUpdate()
        {
            AttacksManager.Execute();
        }
        #endregion
        
        public void Attack(Ray attackRay)
        {
            AttacksManager.Enter();
        }

        /// <summary>
        /// SelectStates runs before the balance changes. With null, AttackBalance is cleared and
        /// EquipedWeaponDurability keeps its previous record.
        /// </summary>
        public void SetWeapon(Weapon weapon)
        {
            EquipedWeapon = weapon;
            AttacksManager.SelectStates(AttacksManager.StateMachine);
            if (weapon == null)
            {
                AttackBalance = null;
                return;
            }
            // Takes the balance record whose AttackSource equals the weapon name and the stored
            // item record matching the weapon Id.
            AttackBalance = DataBaseManager.BalanceDataBase.GetRecord<AttackBalance>(x => x.AttackSource == weapon.Name);
            EquipedWeaponDurability = Patterns.Portable.Singletons.SingletonMono<EquipController>.Instance.equipStorage.FilteredRecord(x => x.Id == weapon.Id);
        }

        /// <summary>
        /// Sphere-casts along the ray up to AttackDistance on all layers. Each hit maps to a T,
        /// looked up first in parents and then on the collider. The first one that is not null, is
        /// not the player's damage receiver and passes the predicate is returned, in the order
        /// SphereCastAll gives. Returns null if data is null or nothing qualifies.
        /// </summary>
        public T GetHittedAll<T>(
            AttackBalance data,
            Ray ray,
            out RaycastHit hit,
            float raduis = 0.2f,
            Func<T, bool> predicate = null,
            QueryTriggerInteraction qi = QueryTriggerInteraction.Ignore)
            where T : MonoBehaviour
        {
            hit = new RaycastHit();
            if (data == null)
                return null;
            RaycastHit[] hits = Physics.SphereCastAll(ray, raduis, data.AttackDistance, Physics.AllLayers, qi);
            List<T> selectedObjects = hits.Select(raycastHit => {
                var res = raycastHit.collider.GetComponentInParent<T>();
                if (res == null) {
                    res = raycastHit.collider.GetComponent<T>();
                }
                return res;
            }).ToList();
            // Select keeps the order of the hits, so index i in selectedObjects matches hits[i].
            for (int i = 0; i < selectedObjects.Count; i++)
            {
                if (selectedObjects[i] == null || selectedObjects[i] == PlayerObject.Instance.DamageReciever)
                    continue;
                if (predicate != null)
                {
                    if (predicate.Invoke(selectedObjects[i]))
                    {
                        hit = hits[i];
                        return selectedObjects[i];
                    }
                }
                else
                {
                    hit = hits[i];
                    return selectedObjects[i];
                }
            }
            return null;
        }

        /// <summary>
        /// A single sphere cast returning the nearest hit's T, or null with no weapon or balance.
        /// hit stays filled from the cast even when the result is null.
        /// </summary>
        public T GetHitted<T>(AttackBalance data, Ray ray, out RaycastHit hit, float raduis = 0.2f, QueryTriggerInteraction qi = QueryTriggerInteraction.Ignore)
            where T : MonoBehaviour
        {
            T result = null;           
            hit = new RaycastHit();

            if (EquipedWeapon == null || data == null)
                return null;

            // Draws the ray direction for one second in the Scene view only.
            Debug.DrawRay(ray.origin, ray.direction, Color.blue, 1f);
            
            if (Physics.SphereCast(ray, raduis, out hit, data.AttackDistance, Physics.AllLayers, qi))
            {
	            // A nearest hit on this character's own hierarchy ends the search with null;
	            // nothing behind it is checked.
	            if (hit.transform.root == transform.root)
	            {
		            return null;
	            }
	            var obj = hit.collider.GetComponentInParent<T>() ?? hit.collider.GetComponent<T>();
                if (obj == null)
                    return null;
                result = obj;
            }

            return result;
        }

        /// <summary>
        /// Reachable from the component's context menu in the Inspector; binds _animator to the
        /// Animator on this object.
        /// </summary>
        [ContextMenu("Initialize")]
        void Initialize()
        {
            _animator = GetComponent<Animator>();
        }
    }

}
