/*
 * A reward that grants its value as player experience through PlayerLevelManager when applied. Its
 * info text is the amount and its sprite name is "Experience".
 */
using Game.Character;
using SQLite;
using Systems.QuestSystem.Data;
using Game.Tips;
using Plugins.SmartLocalization;

namespace Systems.QuestSystem.Rewards
{
	public class ExpReward : RewardItem
	{
		const string LOCALIZATION_KEY="Rewards.Exp";
		const string SPRITE_NAME="Experience";

		public ExpReward (int value)
		{
			_value =value;
            // The type string "Exp" differs from the sprite name that GetSprite returns.
            RewardType = "Exp";
		}

		public override string GetSprite ()
		{
			return SPRITE_NAME;
		}
		public override string GetInfo ()
		{
			return  _value.ToString();
		}

		public override void ApplyReward()
		{
			base.ApplyReward();

			// The (int) cast unboxes _value, so _value must hold an int.
			PlayerLevelManager.Instance.AddExperience((int)_value);

			IsRewardApplied=true;
		}


	}
}
