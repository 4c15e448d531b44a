/*
 * Two menu entries that set a tamed creature's target aggression to 10 or to 0. Both need a
 * behaviour and a living, tamed creature. Agressive is offered while Agression is 0 or below, and
 * Default is offered while it is above 0, so using one makes the other appear.
 */
using System;
using Game.Interaction;
using Patterns.Modularity.ScriptableModularSystem;
using UnityEngine;

namespace Game.Environment.SmartAI.Modules.TameInteraction
{
    public class OrderAgressionState : InteractableObject<SmartAITame>
    {
        private SmartAIBehaviour _behaviour;

        public SmartAIBehaviour Behaviour
        {
            get
            {
                // The behaviour is looked up lazily and cached only once the creature is tamed.
                // Until then the getter keeps returning null and tries again on each access.
                if (_behaviour == null && Entity && Entity.IsTamed)
                {
                    _behaviour = Entity.Entity.Behaviour;
                }
                return _behaviour;
            }
        }

        public override bool IsActive
        {
            // Written as !(Agression > 0), so any value of 0 or below counts as not aggressive.
            get { return Behaviour && Entity.IsAlive && Entity.IsTamed && !(Entity.Entity.Target.Agression > 0);}
        }

        public override string MenuName
        {
            get { return "Order: Agressive"; }
        }

        public override void Use()
        {
            if (Behaviour == null)
            {
                Debug.LogException(new Exception("Behaviour == null"+base.gameObject.name), this);
                return;
            }
            // Any value above 0 hides this entry and shows the Default entry. 10 is the value this
            // order uses.
            Entity.Entity.Target.Agression = 10;
        }
    }
    
    /// <summary>
    /// Mirrors the aggressive order with the opposite condition and a reset to 0.
    /// </summary>
    public class OrderDefaultAgressionState : InteractableObject<SmartAITame>
    {
        private SmartAIBehaviour _behaviour;

        public SmartAIBehaviour Behaviour
        {
            get
            {
                if (_behaviour == null && Entity && Entity.IsTamed)
                {
                    _behaviour = Entity.Entity.Behaviour;
                }
                return _behaviour;
            }
        }

        public override bool IsActive
        {
            get { return Behaviour && Entity.IsAlive && Entity.IsTamed && Entity.Entity.Target.Agression > 0;}
        }

        public override string MenuName
        {
            get { return "Order: Default"; }
        }

        public override void Use()
        {
            if (Behaviour == null)
            {
                Debug.LogException(new Exception("Behaviour == null" + base.gameObject.name + Entity), this);
                return;
            }
            // Setting 0 hides this entry and shows the Agressive one again.
            Entity.Entity.Target.Agression = 0;
        }
    }
}
