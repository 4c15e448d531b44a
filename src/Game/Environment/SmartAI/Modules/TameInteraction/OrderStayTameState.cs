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
				// Offered when the animal is not tamable and its current state is already Stay.
				return Entity  && !Entity.IsTamable && Entity.Entity.Behaviour.CurrentState is StayBehaviourState;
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
