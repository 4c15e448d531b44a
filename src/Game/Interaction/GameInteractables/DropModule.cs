/*
 * Rolls loot from a list of drop entries and gives it to the player's inventory. The entries come
 * from balance SourceDrop rows, or from the entity's own drop fields as a fallback. OnGotDrop
 * reports what the player got and OnLooseDrop reports what did not fit. AddOrDrop spills anything
 * that did not fit into a pooled sack placed above the object. That sack carries its own
 * DropModule whose entries have rate 1, so picking it up hands over everything it holds.
 * OnDropProcessed tells listeners, such as a farm plot, that a pickup finished.
 */
using Game.Constants;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Environment;
using Game.Inventory;
using Game.Tips;
using Game.UI;
using Patterns.Interfaces;
using Patterns.Portable.Extensions;
using Patterns.Portable.SQLiteDatabase;
using Patterns.Portable.Singletons;
using Systems.Pool;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Interaction.GameInteractables
{
    [Serializable]
    public class DropModule : LogicComponentManager<DropInteractable, DestroyableObject>, IInitializable<IDropBalance>
    {
        [SerializeField] private DropItem[] _dropItems;

        public DropItem[] DropItems
        {
            get
            {
                return _dropItems;
            }
            set
            {
                _dropItems = value;
            }
        }
        public int BalanceVersion;

        public static event Action<List<ItemRecord>> OnGotDrop;
        public static event Action<List<ItemRecord>> OnLooseDrop;

        public event Action OnDropProcessed;

        public bool IsInitialized
        {
            get
            {
                // A module with a null or empty entry list counts as uninitialized, and
                // InitializeInteractable does nothing for it.
                return DropItems != null && DropItems.Length > 0;
            }
        }

        public void InitializeSourceDrop(SourceDrop[] sourceDrops)
        {
            DropItems = sourceDrops.Select(x => (DropItem)x).ToArray();
        }

        private void Start()
        {
        }

        public void AddOrDrop()
        {
            List<ItemRecord> extraDrops = AddDrop();

            Vector3 position = transform.position;

            DropInteractable dropInteractable = FirstOrDefault<DropInteractable>();
            if (dropInteractable)
            {
                // An icon offset of zero means none was set, so the sack appears one unit above
                // the object instead.
                if (dropInteractable.IconPosition == Vector3.zero)
                {
                    position += Vector3.up;
                }
                else
                {
                    position = dropInteractable.IconPosition;
                }
            }

            ProcessExtraDrop(position, extraDrops);

            if (OnDropProcessed != null)
            {
                OnDropProcessed.Invoke();
            }
        }

        public List<ItemRecord> AddDrop()
        {
            List<ItemRecord> itemRecords = new List<ItemRecord>();
            // Each entry rolls on its own. Random.value is in [0, 1], so an entry is kept when the
            // roll is at most Rate: rate 1 always drops, and rate 0.25 drops about a quarter of
            // the time.
            foreach (DropItem item in DropItems)
            {
                float f = UnityEngine.Random.value;
                if (f > item.Rate)
                {
                    continue;
                }

                // Entries sharing an Id merge into one record. Two successful entries with Id 7
                // and counts 2 and 3 give one record with count 5.
                ItemRecord record = itemRecords.FirstOrDefault(x => x.Id == item.Id);

                if (record == null)
                {
                    itemRecords.Add(new ItemRecord(item, null, null));
                }
                else
                {
                    record.Count += item.Count;
                }
            }

            List<ItemRecord> destroyItems = AutoMonoSingleton<ItemStorageManager>.Instance.inventoryStorage.Add(itemRecords);

            if (destroyItems != null)
            {
                if (OnLooseDrop != null)
                {
                    OnLooseDrop.Invoke(destroyItems);
                }
                // Every record whose Id matches an overflow record is removed, so OnGotDrop lists
                // only what went into the inventory.
                itemRecords.RemoveAll(x => destroyItems.Any(item => item.Id == x.Id));
            }

            if (OnGotDrop != null)
            {
                OnGotDrop.Invoke(itemRecords);
            }

            // The overflow list is what AddOrDrop passes to ProcessExtraDrop.
            return destroyItems;
        }

        public List<ItemRecord> AddSingleDrop()
        {
            List<ItemRecord> itemRecords = new List<ItemRecord>();
            // Unlike AddDrop, entries are tried in order and the first roll below its rate wins.
            // At most one item is given, and later entries never roll after a success.
            foreach (DropItem item in DropItems)
            {
                float f = UnityEngine.Random.value;
                if (f < item.Rate)
                {
                    itemRecords.Add(new ItemRecord(item, null, null));
                    break;
                }
            }

            List<ItemRecord> destroyItems = AutoMonoSingleton<ItemStorageManager>.Instance.inventoryStorage.Add(itemRecords);

            if (destroyItems != null)
            {
                if (OnLooseDrop != null)
                {
                    OnLooseDrop.Invoke(destroyItems);
                }
                itemRecords.RemoveAll(x => destroyItems.Contains(x));
            }
            if (OnGotDrop != null)
            {
                OnGotDrop.Invoke(itemRecords);
            }

            return destroyItems;
        }

        public void ProcessExtraDrop(Vector3 position, List<ItemRecord> extraRecords)
        {
            if (extraRecords.Count == 0)
            {
                return;
            }

            // Reached only when something overflowed, so the tip and the sack always appear
            // together.
            AutoMonoSingleton<TipsManager>.Instance.AddTip("Inventory is full!");

            GameObject go = AutoMonoSingleton<SmartPool>.Instance.
                Spawn(Resources.Load("Items/" + GameConveter.GetResourcesPath("Sack")) as GameObject, position, transform.rotation);

            DropModule sack = go.FindOrCreateComponent<DropModule>();
            // Rate 1 makes every overflow record a guaranteed drop when the sack is picked up.
            sack.DropItems = extraRecords.Select(x => new DropItem(x, 1f)).ToArray();

            sack.FirstOrCreate<DropInteractable>().IsActive = true;

            // The sack goes back to the pool after a delay of 60, whether or not it was picked up.
            AutoMonoSingleton<SmartPool>.Instance.Despawn(go, 60);
        }

        #region IInitializable Implementation

        public IDropBalance Balance
        {
            get; private set;
        }

        /// <summary>
        /// Sets up the entries from the balance data first and the interactable second, so the
        /// interactable is initialized with a filled module.
        /// </summary>
        public void Initialize(IDropBalance data)
        {

            Balance = data;

            SourceDrop[] sourceDrops = null; 

            if (Balance != null)
            {
                sourceDrops = DataBaseManager.BalanceDataBase.GetRecords<SourceDrop, SourceDrop>(x => x.SourceName == Balance.SourceName);
            }
            
            if(sourceDrops != null && sourceDrops.Length > 0)
            {
                InitializeSourceDrop(sourceDrops);
            }
            else
            {
                // Fallback when no SourceDrop rows match: a single entry built from the entity's
                // own name, count and rate.
                int id = GameConveter.ToId(Entity.SourceName);

                if (id == -1)
                {
                    // With id -1 the entry list is cleared and the method returns before the
                    // interactable setup below.
                    Debug.LogWarning("[DropBase] Drop Not Found " + Entity.SourceName);

                    DropItems = null;
                    return;
                }

                DropItems = new DropItem[]
                {
                new DropItem(id, Entity.SourceName, Entity.DropCount, Entity.DropRate)
                };
            }

            // The interactable is configured only for balances with a positive interact time. Its
            // time and active flag are set before Initialize(this).
            if (Balance != null && Balance.InteractTime > 0)
            {
                FirstOrCreate<DropInteractable>()._interactTime = Balance.InteractTime;
                FirstOrCreate<DropInteractable>().IsActive = Balance.IsUsable;
                FirstOrCreate<DropInteractable>().Initialize(this);

            }
        }
        public void InitializeInteractable()
        {
            if (IsInitialized)
            {
                FirstOrCreate<DropInteractable>().Initialize(this);
                FirstOrCreate<DropInteractable>().IsActive = true;
            }
        }
        #endregion
    }
}
