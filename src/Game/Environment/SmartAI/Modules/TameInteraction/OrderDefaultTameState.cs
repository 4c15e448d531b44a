/*
 * Offers "Order: Default" while a tamed animal's behaviour is in StayBehaviourState, and ends that
 * order by passing null to ChangeState.
 */
using Game.Interaction;
using Game.SmartAI.Behaviour;
using Game.SmartAI.Behaviour.AnimalStates;
using Patterns.Modularity.ScriptableModularSystem;
using UnityEngine;

namespace Game.Environment.SmartAI.Modules.TameInteraction
{
	public class OrderDefaultTameState : InteractableObject<SmartAITame>
	{
		private SmartAIBehaviour _behaviourManagerManager;
		public SmartAIBehaviour BehaviourManagerManager
		{
			get
			{
				// The behaviour is cached only once the animal is tamed; before that the getter
				// returns null and the option stays hidden.
				if (_behaviourManagerManager == null && Entity && Entity.IsTamed)
				{
					_behaviourManagerManager = Entity.Entity.Behaviour;
				}
				return _behaviourManagerManager;
			}
		}

		public override bool IsActive
		{
			get
			{
				return BehaviourManagerManager && BehaviourManagerManager.CurrentState is StayBehaviourState;
			}
		}

		public override string MenuName
		{
			get
			{
				return "Order: Default";
			}
		}

		public override void Use()
		{
			BehaviourManagerManager.ChangeState(null);
		}
	}
}
