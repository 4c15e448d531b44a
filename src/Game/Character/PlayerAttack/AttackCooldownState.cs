using System.Collections.Generic;
using Game.Attack;
using Game.Character.PersonEquip;
using Game.CombatSystem;
using Game.DataBase.Classes;
using Patterns.Portable.GameConditions;
using Patterns.Portable.SimpleStateMachine;
using Patterns.Portable.Singletons;
using UnityEngine;

namespace Game.Character.PlayerAttack
{
    /// <summary>
    /// One swing of the equipped weapon that may not repeat before its cooldown
    /// (AttackBalance.AttackCooldown) has passed. Entering starts the attack animation and pays
    /// its stamina; the hit window comes from the animator's attack events, or, when the clip
    /// sends none, from the swing's own timing (opening at 40 % and closing at 70 % of the
    /// cooldown). While the window is open the crosshair ray and the weapon's trigger deal damage,
    /// each target once per swing. Sub-states (a charge pause, a drawn bow) are entered by the
    /// subclasses and dropped once they end; while one holds the swing its timing stands still and
    /// the ray strikes only after it lets go.
    /// </summary>
    public abstract class AttackCooldownState : SimpleManagerState<HumanoidAttack>
    {
        public const float DefaultCooldown = 0.6f;

        private const float WindowOpen = 0.4f;
        private const float WindowClose = 0.7f;

        private float _startTime = float.MinValue;
        private float _endTime = float.MinValue;
        private bool _eventDriven;
        private int _timedStep;
        private bool _strikePending;
        private ColliderCondition _weaponCondition;

        protected readonly HashSet<DamageReciever> _hitTargets = new HashSet<DamageReciever>();

        protected AttackCooldownState(HumanoidAttack entity) : base(entity)
        {
        }

        public float Cooldown => Entity.AttackBalance != null && Entity.AttackBalance.AttackCooldown > 0
            ? Entity.AttackBalance.AttackCooldown
            : DefaultCooldown;

        public bool IsCooldowned => Time.time >= _endTime;

        public bool IsAttackWindowOpen { get; private set; }

        public override bool IsActive => Entity.EquipedWeapon != null && IsCooldowned;

        public override bool IsEnded => IsCooldowned && (StateMachine.CurrentState == null || StateMachine.CurrentState.IsEnded);

        public override void Enter()
        {
            _startTime = Time.time;
            _endTime = _startTime + Cooldown;
            _eventDriven = false;
            _timedStep = 0;
            _strikePending = false;
            _hitTargets.Clear();

            Entity.AttackAnimatorListener.OnAttackChangeActive += ListenAnimatorEvent;
            _weaponCondition = FindWeaponCondition();
            if (_weaponCondition != null)
            {
                _weaponCondition.OnCall += OnAttackColliderEnter;
            }

            if (Entity.StaminaModule != null && Entity.AttackBalance != null)
            {
                Entity.StaminaModule.DrowStamina(Entity.AttackBalance.StaminaValue);
            }
            if (Entity.Animator != null)
            {
                Entity.Animator.SetTrigger(HumanoidAttack.AnimatorAttackTrigger);
            }
        }

        public override void Execute()
        {
            // A held sub-state freezes the swing, as the paused animation does.
            if (StateMachine.CurrentState != null)
            {
                _startTime += Time.deltaTime;
                _endTime += Time.deltaTime;
            }

            // Without animation events the swing's timing opens and closes the hit window.
            if (!_eventDriven)
            {
                float progress = Cooldown > 0 ? (Time.time - _startTime) / Cooldown : 1f;
                if (_timedStep == 0 && progress >= WindowOpen)
                {
                    _timedStep = 1;
                    SetWindow(true, 0);
                }
                if (_timedStep == 1 && progress >= WindowClose)
                {
                    _timedStep = 2;
                    SetWindow(false, 0);
                }
            }

            SelectStates(StateMachine);
            StateMachine.Execute();

            if (_strikePending && StateMachine.CurrentState == null)
            {
                _strikePending = false;
                Strike();
            }
        }

        public override void Exit()
        {
            if (IsAttackWindowOpen)
            {
                IsAttackWindowOpen = false;
            }
            Entity.AttackAnimatorListener.OnAttackChangeActive -= ListenAnimatorEvent;
            if (_weaponCondition != null)
            {
                _weaponCondition.OnCall -= OnAttackColliderEnter;
                _weaponCondition = null;
            }
            StateMachine.ChangeState(null);
            if (Entity.Animator != null)
            {
                Entity.Animator.ResetTrigger(HumanoidAttack.AnimatorAttackTrigger);
            }
        }

        /// <summary>
        /// Sub-states are entered on purpose by the attack; here they are only left once they
        /// end.
        /// </summary>
        public override void SelectStates(SimpleStateMachine<HumanoidAttack, SimpleState<HumanoidAttack>> stateMachine)
        {
            if (stateMachine != null && stateMachine.CurrentState != null && stateMachine.CurrentState.IsEnded)
            {
                stateMachine.ChangeState(null);
            }
        }

        private void ListenAnimatorEvent(bool state, int i)
        {
            _eventDriven = true;
            SetWindow(state, i);
        }

        private void SetWindow(bool state, int i)
        {
            IsAttackWindowOpen = state;
            if (state)
            {
                _hitTargets.Clear();
            }
            ProcessAttackActive(state, i);
        }

        /// <summary>
        /// Hit window of attack i opens (true) or closes (false). Once the window is open and
        /// nothing holds the swing, whatever the crosshair ray touches within the weapon's reach is
        /// hit.
        /// </summary>
        protected virtual void ProcessAttackActive(bool state, int i)
        {
            _strikePending = state;
        }

        private void Strike()
        {
            if (Entity.AttackBalance == null)
            {
                return;
            }
            RaycastHit hit;
            var target = Entity.GetHitted<DamageReciever>(Entity.AttackBalance, Entity.CurrentCrossHairRay, out hit);
            if (target != null)
            {
                ProcessAttack(target, Entity.AttackBalance, hit);
            }
        }

        /// <summary>
        /// The weapon's trigger touched something (a Collider) while the window is open.
        /// </summary>
        protected virtual void OnAttackColliderEnter(object external)
        {
            var collider = external as Collider;
            if (!IsAttackWindowOpen || collider == null || Entity.AttackBalance == null)
            {
                return;
            }
            var target = collider.GetComponentInParent<DamageReciever>();
            if (target == null || target.transform.root == Entity.transform.root)
            {
                return;
            }
            ProcessAttack(target, Entity.AttackBalance, new RaycastHit());
        }

        /// <summary>
        /// Deals the attack to the target once per swing and wears the weapon by one point.
        /// </summary>
        protected virtual void ProcessAttack(DamageReciever damageReciever, AttackBalance attack, RaycastHit hit)
        {
            if (damageReciever == null || attack == null || !_hitTargets.Add(damageReciever))
            {
                return;
            }

            damageReciever.ProcessDamage(attack, Entity.transform, hit.collider);

            if (Entity.EquipedWeaponDurability != null && SingletonMono<EquipController>.Instance != null)
            {
                SingletonMono<EquipController>.Instance.Disdurable(Entity.EquipedWeaponDurability, Entity.EquipedWeapon, 1);
            }
        }

        private ColliderCondition FindWeaponCondition()
        {
            var visual = Entity.VisualController;
            if (visual == null || visual._weaponEquiped == null)
            {
                return null;
            }
            return visual._weaponEquiped.GetComponentInChildren<ColliderCondition>();
        }
    }
}
