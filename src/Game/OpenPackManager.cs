/*
 * Drives opening a pack: Initialize must come first, storing the inventory record and showing the
 * pack panel with its count and pack data; Finish takes the rolled item, spends one pack and sends
 * the result to the inbox.
 */
using UnityEngine;
using Patterns.Portable.Singletons;
using Patterns.Portable.SQLiteDatabase;
using Game.Constants;
using Game.DataBase.Classes;
using Game.Inventory;
using Game.Tips;
using Game.UI;
using Game.UI.Player;
using Game.Character.PersonEquip;

namespace Game
{
    public class OpenPackManager : SingletonMono<OpenPackManager>
    {
        public ItemRecord ActiveRecord;

        public OpenPackUIController controller;

        public void Initialize(ItemRecord inventoryRecord)
        {
            ActiveRecord = inventoryRecord;
            if(controller == null)
            { 
                // Fetched once from the player canvas, which is opened as a side effect.
                controller = GameUIManager.Instance.SetActiveController<PlayerCanvasUIController>(true).openPackPanel;
            }
            controller.SetActive(true);
            controller.SetCount(inventoryRecord.Count);
            controller.Initialize(DataBase.DataBaseManager.BalanceDataBase.GetUltimateRecord<Pack, UltimateData>(inventoryRecord.Id, x=>x.Id == inventoryRecord.Id));
        }

        public void Finish(PairIntFloatArray.PairIntFloat rnd)
        {
            // Discarding before SetCount makes the panel show what is left: 3 packs become 2.
            ItemStorageManager.Discard(ActiveRecord, 1);
            controller.SetCount(ActiveRecord.Count);
            AutoMonoSingleton<TipsManager>.Instance.AddTip("Items were sent to your inbox.", 3, Tip.TipPosition.Center);
            ItemRecord @new = new ItemRecord(rnd.itemId, GameConveter.ToName(rnd.itemId), 1);
            Supply supply = SingletonMono<EquipController>.Instance.CreateSupply(@new);
            // When EquipController builds a supply for the item, 20 of that supply go to the inbox
            // before the item itself.
            if (supply != null)
            {
                ItemRecord withoutUpgradeParts = new ItemRecord(supply.Id, GameConveter.ToName(supply.Id), 20);
                AutoMonoSingleton<InboxStorageManager>.Instance.Add(withoutUpgradeParts);
            }
            AutoMonoSingleton<InboxStorageManager>.Instance.Add(@new);
        }
    }
}
