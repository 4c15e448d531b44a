/*
 * A reward that adds its integer value to the wallet's "GOLD" currency when applied and shows that
 * value as its info text.
 */
using Game.Character;
using SQLite;
using Systems.QuestSystem.Data;
using Systems.Wallet;
using Zenject;

namespace Systems.QuestSystem.Rewards
{
	public class CoinsReward: RewardItem
	{
		const string LOCALIZATION_KEY="Rewards.Coins";
		const string SPRITE_NAME="Coins";

		public CoinsReward (int value)
		{
			_value =value;
            // RewardType reuses the sprite name "Coins" instead of a separate type string.
            RewardType = SPRITE_NAME;
		}

		public override string GetInfo ()
		{
			return _value.ToString();
		}
		public override string GetSprite ()
		{
			return SPRITE_NAME;
		}

		public override void ApplyReward ()
		{
			base.ApplyReward ();
			// The (int) cast unboxes _value, so _value must hold an int at this point.
			Wallet.Wallet.AddCurrency("GOLD", (int)_value);


			IsRewardApplied = true;
		}


	}
}
