/*
 * Root behaviour selection for a SmartAI entity. Initialize hooks the damage receiver's damage and
 * block events and copies behaviour-balance values into named float properties. Damage events
 * reset the HitReactionState deadline, and block events raise an OnDamageBlock event property.
 * SelectStates keeps an uninterruptible or unfinished current state. Otherwise it scans modules
 * from last to first and switches to the first active one, or to none.
 */
using System;
using Patterns.RangedFloat;
using UnityEngine;
using System.Linq;
using Game.SmartAI.Behaviour.AnimalStates;

namespace Patterns.Modularity.ScriptableModularSystem
{
    /// <summary>
    /// ScriptableStateMachine that hold list of ScriptableStates 
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObjects/Behaviours/SmartAIBehaviour")]
    public class SmartAIBehaviour : Game.SmartAI.Behaviour.ScriptableStates.Combat.NotfallableSelection
    {
        public override void Initialize(Game.Environment.SmartAI.SmartAI data)
        {
            base.Initialize(data);
            // Removing before adding leaves one handler per event when Initialize runs again on
            // the same asset, instead of stacking duplicates.
            Entity.DamageReciever.OnDamageRecived -= ListenDamageRecived;
            Entity.DamageReciever.Block.OnBlock -= ListenDamageBlocked;
            Entity.DamageReciever.OnDamageRecived += ListenDamageRecived;
            Entity.DamageReciever.Block.OnBlock += ListenDamageBlocked;
            this.GetProperty<FloatProperty>("HealthTreshold").Value = data.BehavourBalance.HealthTreshold;
            this.GetProperty<FloatProperty>("TauntChanceOnTargetBlock").Value = data.BehavourBalance.TauntChanceOnTargetBlock;
            this.GetProperty<FloatProperty>("TauntChanceOnTargetHit").Value = data.BehavourBalance.TauntChanceOnTargetHit;
            this.GetProperty<FloatProperty>("BlockChanceOnDamageBlock").Value = data.BehavourBalance.BlockChanceOnDamageBlocked;
            this.GetProperty<FloatProperty>("BlockChanceOnDamageReceived").Value = data.BehavourBalance.BlockChanceOnDamageReceived;
        }


        ~SmartAIBehaviour()
        {

            // Detaches both handlers if the damage receiver still exists when the object is
            // finalized.
            if (Entity.DamageReciever)
            {
                Entity.DamageReciever.OnDamageRecived -= ListenDamageRecived;
            }

            if (Entity.DamageReciever)
            {
                Entity.DamageReciever.Block.OnBlock -= ListenDamageBlocked;
            }
        }


        void ListenDamageRecived(Game.DataBase.Classes.AttackData data, Transform sender)
        {
            // Each hit overwrites the deadline rather than extending it. A hit at 10 with lock 0.8
            // gives 10.8, and a hit at 10.1 with lock 0.2 then moves it to 10.3.
            this.FirstOrDefault<HitReactionState>().HitReactionTime = Time.time + data.AttackLock;
        }


        void ListenDamageBlocked(Game.DataBase.Classes.AttackData obj)
        {
            // Nothing is raised when there is no property container.
            if (m_Properties)
            {
                // Raises the OnDamageBlock event property, creating it on first use.
                var isBlocked = m_Properties.FirstOrCreate<EventProperty>(x => x.Name == "OnDamageBlock");
                isBlocked.Value = true;
            }
        }


        protected override void SelectStates(
            ScriptableStateMachine<Game.Environment.SmartAI.SmartAI, SmartAiBehaviourModule> stateMachine)
        {
            // A non-interruptible state is kept until it reports ended.
            if (stateMachine.CurrentState != null && !stateMachine.CurrentState.IsInteruptable &&
                !stateMachine.CurrentState.IsEnded)
            {
                return;
            }

            // Scanning from the end gives later modules priority. Example: with [Idle, Patrol,
            // Escape] and an unfinished current Patrol, Escape is checked first and wins if
            // active. Otherwise Patrol is kept and Idle is never checked. An ended current state
            // is skipped so lower modules can take over.
            for (var i = stateMachine._modules.Count - 1; i >= 0; i--)
            {
                if (stateMachine[i] == null)
                {
                    continue;
                }

                if (stateMachine[i] == stateMachine.CurrentState)
                {
                    if (!stateMachine[i].IsEnded)
                    {
                        return;
                    }
                }
                else if (stateMachine[i].IsActive)
                {
                    stateMachine.ChangeState(stateMachine[i]);
                    return;
                }
            }

            // Reached when no module is active or all are null, which clears the current state.
            stateMachine.ChangeState(null);
        }


    }


    /// <summary>
    /// ScriptableState that hold list of changeable ScriptableStates
    /// </summary>
    [System.Serializable]
    [CreateAssetMenu(menuName = "ScriptableObjects/Behaviours/SmartAiBehaviourModule")]
    public class SmartAiBehaviourModule : ScriptableMachineManager<Game.Environment.SmartAI.SmartAI, SmartAiBehaviourModule>
    {
    }

    
    
}
