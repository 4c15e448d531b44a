using Game.DataBase.Classes;
using Game.Environment;
using Game.Inventory;
using Patterns.Portable.UI.UIController;
using Patterns.Portable.UI.UISlot;
using Patterns.Portable.UI.UISlot.Modules.uGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// Panel beside the inventory for giving an item to a world object (seeds to a farm plot, feed
    /// to an animal). It shows the receiver's icon while the receiver is active; an inventory slot
    /// dropped on it gives one of its items.
    /// </summary>
    public class ItemTransferUIController : UIController, ISlotDropHandler
    {
        [SerializeField] private Image _icon;

        public IGameItemReciver Reciver { get; private set; }

        public void Initialize(IGameItemReciver reciver)
        {
            Reciver = reciver;
            if (_icon && reciver != null)
            {
                _icon.sprite = Game.Constants.GameConveter.ToSprite(reciver.DefautIconName());
                _icon.enabled = _icon.sprite != null;
            }
        }

        /// <summary>
        /// Whether the item can be given to the current receiver.
        /// </summary>
        public bool CanTransfer(string itemName)
        {
            return Reciver != null && Reciver.IsReciverActive() && Reciver.CheckName(itemName);
        }

        /// <summary>
        /// Gives the item when the receiver takes it; returns whether it did.
        /// </summary>
        public bool Transfer(string itemName)
        {
            if (!CanTransfer(itemName))
            {
                return false;
            }
            Reciver.ItemMoved();
            return true;
        }

        /// <summary>
        /// An inventory slot dropped here: the receiver takes its item and one leaves the inventory.
        /// </summary>
        public void HandleDrop(SimpleUISlot dragObject, SimpleUISlot dropObject)
        {
            var record = dragObject.OnClickData as ItemRecord;
            if (record != null && Transfer(record.Name))
            {
                ItemStorageManager.Discard(record);
            }
        }

        public override void OnActivate(bool state)
        {
            if (!state)
            {
                Reciver = null;
            }
        }
    }
}
