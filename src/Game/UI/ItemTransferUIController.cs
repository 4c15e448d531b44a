using Game.Environment;
using Patterns.Portable.UI.UIController;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// Panel beside the inventory for giving an item to a world object (seeds to a farm plot, feed
    /// to an animal). It shows the receiver's icon while the receiver is active.
    /// </summary>
    public class ItemTransferUIController : UIController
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

        public override void OnActivate(bool state)
        {
            if (!state)
            {
                Reciver = null;
            }
        }
    }
}
