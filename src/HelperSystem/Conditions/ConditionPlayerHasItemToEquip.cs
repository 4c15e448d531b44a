/*
 * Allows the equip hint when the tutorial is complete, the named scene is active and the hint has
 * not been shown yet. It also requires armour or a weapon in the inventory and an open inventory
 * menu. The checks short-circuit in that order, so the inventory scan runs only after the cheaper
 * checks pass.
 */
using System.Collections.Generic;
using Game.Constants;
using Game.DataBase.Classes;
using Game.Inventory;
using Game.UI;
using Game.UI.Player;
using HelperSystem.Data;
using Patterns.Portable.Extensions;
using Patterns.Portable.Singletons;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace HelperSystem.Conditions
{
    public class ConditionPlayerHasItemToEquip : AbstractHelperCondition
    {
        string _sceneName;
        List<int> _itemsToEquipID = new List<int>();
        public ConditionPlayerHasItemToEquip(string sceneName)
        {
            _sceneName = sceneName;
            _messageType = HelperMessageType.HasItemToEquip;
        }

        public override bool IsAvailable()
        {
            return HelperController.Instance.IsTutorialComplete() &&
                SceneManager.GetActiveScene().name == _sceneName &&
                false == HelperController.Instance.IsShowed(HelperMessageId) && 
                HasItem() &&
                IsInventoryInterface();
        }

        bool IsInventoryInterface()
        {
            return GameUIManager.Instance.GetController<PlayerCanvasUIController>().GetController<InventoryMenuUIController>().gameObject.activeInHierarchy;
        }

        bool HasItem()
        {
            // Stays false for a null or empty inventory. Otherwise the loop breaks on the first
            // record whose type is Armour or Weapon, so hasItem is true exactly when such a record
            // exists.
            bool hasItem = false;
            List<ItemRecord> items = ItemStorageManager.Instance.inventoryStorage.AllRecords;
            if (!ArraysExtensions.IsNullOrEmpty(items))
            {
                for (int i = 0; i < items.Count; i++)
                {
                    hasItem = GameConveter.ToItemType(items[i].Id) == ItemTypes.Armour || GameConveter.ToItemType(items[i].Id) == ItemTypes.Weapon;
                    if (hasItem)
                        break;
                }
            }
            return hasItem;
        }
    }
}
