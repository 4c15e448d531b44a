/*
 * Wires an animal's behaviour root to its entity. It holds the serialized animal states and gives
 * the first attack state under the target-found parent the balance-table attack rows whose
 * AttackSource matches the entity's balance name. It also listens for damage, so each hit pushes
 * back the hit-reaction deadline.
 */
using System;
using System.Linq;
using Game.DataBase.Classes;
using Patterns.Portable.SimpleStateMachine;
using Game.Environment.SmartAI;
using Game.DataBase;
using UnityEngine;

namespace Game.SmartAI.Behaviour
{
    [System.Serializable]
    public class AnimalBehaviour : SimpleManagerState<Game.Environment.SmartAI.SmartAI>
    {
        [SerializeField] protected PeaceBehaviourParent PeaceState;
        [SerializeField] protected SmartAI.Behaviour.ScriptableStates.Combat.TargetFoundBehaviourParent TargetFoundBehaviour;
        [SerializeField] protected AnimalStates.EvadeBehaviourState EvadeState;
        [SerializeField] public AnimalStates.StayBehaviourState Stay;
        [SerializeField] public AnimalStates.TamableBehaviourState TamableBehaviourState;
        [SerializeField] public AnimalStates.HitReactionState HitReaction;
        [SerializeField] protected AnimalStates.DieBehaviourState DieState;

        public AnimalBehaviour(Game.Environment.SmartAI.SmartAI entity) : base(entity)
        {
            // Both the balance and the target-found parent must be present, otherwise the attack
            // data is left untouched.
            if (entity.BehavourBalance != null && TargetFoundBehaviour != null)
            {
                TargetFoundBehaviour.FirstOrDefault<SmartAI.Behaviour.ScriptableStates.Combat.AttackBehaviourState>().AttackDatases
                = DataBaseManager.BalanceDataBase.Table<AnimalStates.AIAttackBalance>().Where(x => x.AttackSource == entity.BehavourBalance.Name).ToArray();
            }

            Entity.DamageReciever.OnDamageRecived += ListenDamageRecive;
        }

        /// <summary>
        /// Unsubscribes in the finalizer, and only while DamageReciever still tests true, so a
        /// released behaviour stops getting hit callbacks.
        /// </summary>
        ~AnimalBehaviour()
        {
            if (Entity.DamageReciever)
            {
                Entity.DamageReciever.OnDamageRecived -= ListenDamageRecive;
            }
        }

        private void ListenDamageRecive(AttackData data, Transform sender)
        {
            // Example: a hit at Time.time 10 with AttackLock 0.5 sets the deadline to 10.5, and a
            // later hit overwrites it rather than adding to it.
            HitReaction.HitReactionTime = Time.time + data.AttackLock;
        }
    }
}
