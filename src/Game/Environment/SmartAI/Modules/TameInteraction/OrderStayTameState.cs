/*
 * Offers "Order: Stay" to a tamed animal and switches its behaviour to the first
 * StayBehaviourState it yields, the counterpart of OrderDefaultTameState.
 */
using System.Linq;
using Game.Interaction;
using Game.SmartAI.Behaviour.AnimalStates;
using UnityEngine;

namespace Game.Environment.SmartAI.Modules.TameInteraction
{
	public class OrderStayTameState : InteractableObject<SmartAITame>
	{
		public override bool IsActive
		{
			get
			{
				// Offered to a tamed animal that is not in Stay yet.
				return Entity  && Entity.IsTamed && !(Entity.Entity.Behaviour.CurrentState is StayBehaviourState);
			}
		}
		public override string MenuName
		{
			get
			{
				return "Order: Stay";
			}
		}

		public override void Use()
		{
			Entity.Entity.Behaviour.ChangeState(Entity.Entity.Behaviour.FirstOrDefault<StayBehaviourState>());
		}
	}
}
