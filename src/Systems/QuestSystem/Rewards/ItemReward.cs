/*
 * A reward built from an "id|count" string that adds that many of one item to the inventory
 * storage when applied. The raw string stays in _value, while the parsed ID chooses the sprite and
 * item name and the count becomes the info text.
 */
using System;
using Game.Inventory;
using Game.DataBase.Classes;
using Game.Constants;
using UnityEngine;
using Game.DataBase;
using SQLite;
using Game.Tips;
using Plugins.SmartLocalization;

namespace Systems.QuestSystem.Rewards
{
    public class ItemReward : RewardItem
    {
        const string LOCALIZATION_KEY = "Rewards.Item";
        const string SEPARATOR = "|";

        private int _itemID;
        private int _itemCount;

        public ItemReward(string data)
        {
            _value = data;
            // For example, "12|3" gives item 12 with count 3. A string without '|' throws
            // IndexOutOfRangeException, a non-numeric part throws FormatException, and any parts
            // after the second are ignored.
            string[] splitData = data.Split('|');

            _itemID = int.Parse(splitData[0]);
            _itemCount = int.Parse(splitData[1]);
            RewardType = "Item";
        }

        public override string GetInfo()
        {
            return _itemCount.ToString();
        }
        public override string GetSprite()
        {
            // Looks up the sprite from the item ID and returns the sprite's name, not the sprite
            // itself.
            return GameConveter.ToSprite(_itemID).name;
        }

        public override void ApplyReward()
        {
            base.ApplyReward();

			// The record gets the ID, the name looked up from that ID, and the count.
			ItemStorageManager.Instance.inventoryStorage.Add(new ItemRecord(_itemID, GameConveter.ToName(_itemID),_itemCount));
            IsRewardApplied = true;
        }
    }
}
