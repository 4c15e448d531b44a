/*
 * Destroys the owning entity as soon as its chest module is empty, rechecking on global record
 * deletion and on the chest storage's own deletion and change events. Handlers are attached in
 * OnEnable and detached in OnDisable with the same three subscriptions.
 */
using Game.DataBase.Classes;
using Game.Environment;
using Game.Inventory;
using Patterns.Modularity;
using System.Linq;
using UnityEngine;

namespace Game.Interaction.GameInteractables
{
    public class ChestDestroyable : AbstractMonoModule<DestroyableObject>
    {
        private void OnEnable()
        {
            ItemStorageManager.OnRecordDelete += DestroyOnZeroItems;
            ChestModule chestModule = Entity.FirstOrDefault<ChestModule>();
            chestModule.Storage.OnRecordDelete += DestroyOnZeroItems;
            chestModule.Storage.OnStorageChanged += DestroyOnZeroItems;
        }

        private void OnDisable()
        {
            ItemStorageManager.OnRecordDelete -= DestroyOnZeroItems;
            ChestModule chestModule = Entity.FirstOrDefault<ChestModule>();
            chestModule.Storage.OnRecordDelete -= DestroyOnZeroItems;
            chestModule.Storage.OnStorageChanged -= DestroyOnZeroItems;
        }

        /// <summary>
        /// Lets the record-carrying events share the parameterless check; the record itself is not
        /// used.
        /// </summary>
        void DestroyOnZeroItems(ItemRecord itemRecord)
        {
            DestroyOnZeroItems();
        }

        void DestroyOnZeroItems()
        {
            if (Entity && Entity.FirstOrDefault<ChestModule>().IsEmpty)
            {
                Entity.GameDestroy();
            }
        }
    }
}
