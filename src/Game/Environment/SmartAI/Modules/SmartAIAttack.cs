/*
 * Holds the animator, transform, attack listener, trigger colliders and attack balances that the
 * entity's attack code reads. Two Initialize overloads fill the balances: one queries the balance
 * database by source name, the other takes an array. Both then fill colliders from children if
 * none are set. During play they also pass a non-negative behaviour-balance Id to the animator's
 * HumanoidId parameter.
 */
using System.Linq;
using Game.Attack;
using Game.DataBase.Classes;
using Game.SmartAI.Behaviour.AnimalStates;
using Patterns.Interfaces;
using Patterns.Portable.GameConditions;
using SciptableObjects.AudioEvents;
using UnityEngine;

namespace Game.Environment.SmartAI.Modules
{
    public class SmartAIAttack : LogicComponent<SmartAI>, IInitializable<SourceBalance>
    {
        [Header("SmartAI"), SerializeField]
        UnityEngine.Animator _animator;


        Transform _selfTransform;
        /// <summary>
        /// Unity's bool conversion treats an unset or destroyed animator as false. In that case it
        /// is looked up in children and cached.
        /// </summary>
        public UnityEngine.Animator Animator
        {
            get
            {
                if (!_animator)
                {
                    _animator = gameObject.GetComponentInChildren<UnityEngine.Animator>();
                }

                return _animator;
            }
            set => _animator = value;
        }


        /// <summary>
        /// Falls back to this component's own transform on first read and caches it.
        /// </summary>
        public Transform SelfTransform
        {
            get
            {
                if (_selfTransform == null)
                    _selfTransform = transform;

                return _selfTransform;
            }
            set => _selfTransform = value;
        }
        [Header("Attack Module"), SerializeField]
        public ScriptableAudio AttackSounds;
        AttackAnimatorListener _animatorListener;
        /// <summary>
        /// Reading this can add a component. If no listener exists in children, one is added to the
        /// Animator's GameObject, and the result is cached.
        /// </summary>
        public AttackAnimatorListener AnimatorListener
        {
            get => _animatorListener ?? (_animatorListener = gameObject.GetComponentInChildren<AttackAnimatorListener>() ??
                                                       Animator.gameObject.AddComponent<AttackAnimatorListener>());
            set => _animatorListener = value;
        }
        public TriggerEnterCondition[] AttackColliders;

        public AIAttackBalance[] AttackBalances;


        public void Initialize(SourceBalance data)
        {
            // Keeps only rows whose AttackSource equals data.SourceName, so an unmatched source
            // yields an empty array.
            AttackBalances = DataBase.DataBaseManager.BalanceDataBase.Table<AIAttackBalance>().Where(x => x.AttackSource == data.SourceName).ToArray();
            // Colliders assigned in the inspector are kept. Only a null or empty array is replaced
            // by a search of children.
            if(AttackColliders == null || AttackColliders.Length == 0)
            {
                AttackColliders = GetComponentsInChildren<TriggerEnterCondition>();
            }

            if (Application.isPlaying)
            {
                int id = Entity.BehavourBalance.Id;
                // A negative id leaves the HumanoidId parameter untouched.
                if (id >= 0)
                {
                    Animator.SetInteger("HumanoidId", id);
                }
            }
        }
        /// <summary>
        /// Same steps as the other overload, but uses the given balances without a database lookup.
        /// </summary>
        public void Initialize(AIAttackBalance[] data)
        {
            AttackBalances = data;
            if (AttackColliders == null || AttackColliders.Length == 0)
            {
                AttackColliders = GetComponentsInChildren<TriggerEnterCondition>();
            }

            if (Application.isPlaying)
            {
                int id = Entity.BehavourBalance.Id;
                if (id >= 0)
                {
                    Animator.SetInteger("HumanoidId", id);
                }
            }
        }


    }
}
