/*
 * Offers "Feed" on a tamed, living animal whose Health.Percents is under 0.3 or Hunger.Percents
 * under 0.8; using it sends an analytics event and adds 40 health and 500 hunger.
 */
using Game.Interaction;
using UnityEngine;

namespace Game.Environment.SmartAI.Modules.TameInteraction
{
	public class FeedTameState : InteractableObject<SmartAITame>
	{
		public override bool IsActive
		{
			get
			{
				return Entity && IsFeedEnabled;
			}
		}

		public bool IsFeedEnabled
		{
			get
			{
				return Entity.IsTamed && Entity.IsAlive && (Entity.Health.Percents < 0.3f || Entity.Hunger.Percents < 0.8f);
			}
		}

		public override string MenuName
		{
			get
			{
				return "Feed";
			}
		}

		public override void Use()
		{
			Services.Analytics.AnalyticsService.SendEvent("Game", "AnimalFeed", "0");

			Entity.Health.CurrentValue += 40;
			Entity.Hunger.CurrentValue += 500;
		}
	}
}
