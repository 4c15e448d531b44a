/*
 * Shows the equip hint as ActionBasic does. After a short real-time delay it moves the highlight
 * and the gesture to the first inventory slot whose item can be equipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Constants;
using Game.DataBase.Classes;
using Game.UI;
using HelperSystem.Data;
using HelperSystem.Utils;
using Patterns.Portable.Singletons;
using Patterns.Portable.UI.UISlot;
using UnityEngine;

namespace HelperSystem.Actions
{
    public class ActionPlayerHasItemToEquip : ActionBasic
    {
        public ActionPlayerHasItemToEquip(Action<HelperMessageType> callback, HelperMessageType messageType) : base(callback, messageType) { }

        SimpleUISlot _inventorySlot = null;
        public override void Execute()
        {
            base.Execute();

            HelperController.Instance.StartCoroutine(SetupCoroutine());
        }

        IEnumerator SetupCoroutine()
        {
            // WaitForSecondsRealtime ignores Time.timeScale, so the 0.1 s delay still elapses
            // while the game is paused.
            yield return new WaitForSecondsRealtime(0.1f);
            SetupHighlight();
        }

        void SetupHighlight()
        {
            var ui = HelperController.Instance.UIController;
            var items = HelperUtils.GetCanEquipItemsID();

            var inventoryUI = GameUIManager.Instance.GetControllerRecursive<InventoryUIController>();
            // When no inventory controller is found, the highlight and gesture keep their previous
            // positions.
            if (!inventoryUI)
            {
                return;
            }

            _inventorySlot = inventoryUI.GetSlot(x => items.Contains(GameConveter.ToItemTypeId((x.OnClickData as InventoryRecord).Id)));
            // When no slot matches an id from HelperUtils.GetCanEquipItemsID, _inventorySlot stays
            // null and nothing is moved.
            if (_inventorySlot)
            {
                ui.HighlightBG.position = _inventorySlot.transform.position;
                ui.GestureRoot.position = _inventorySlot.transform.position;
            }
        }
    }
}
