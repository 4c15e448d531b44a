using System;
using Patterns.Portable.UI.UIController;
using Patterns.Portable.UI.UISlot;
using Patterns.Portable.UI.UISlot.Modules;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// The grid of inventory slots.
    /// </summary>
    public class InventoryUIController : UIController
    {
        [SerializeField]
        private SpawnerUIModule _spawner;

        public SpawnerUIModule Spawner
        {
            get { return _spawner; }
        }

        /// <summary>
        /// The first slot that matches, or null.
        /// </summary>
        public SimpleUISlot GetSlot(Func<SimpleUISlot, bool> predicate)
        {
            return _spawner != null ? _spawner.GetSlot(predicate) : null;
        }
    }
}
