/*
 * Shows a one-button action menu for an inventory item and runs the action that fits the item's
 * type. SetActive reads the ItemRecord from a clicked slot and closes the menu if the same item id
 * is clicked again. Otherwise it spawns a pooled button labelled from ActionNameDictionary, whose
 * callback runs the matching ActionDictionary handler, then parents the menu under the slot.
 * SpawnActionSlots and CreateButton do the same inside an outside spawner's root, where a second
 * click on the same record uses it at once. Most handlers only raise static events. The selected
 * record is static state shared by all of these paths.
 */
using Game.DataBase.Classes;
using Game.Inventory;
using Game.Constants;
using Patterns.Portable.Singletons;
using Patterns.Portable.UI.UISlot;
using System.Collections.Generic;
using UnityEngine;
using Patterns.Portable.UI.UISlot.Modules;
using Systems.Pool;
using Game.Shop;
using Game.Player;

namespace Game.UI
{
    public class ContextMenuUIController : SingletonMono<ContextMenuUIController>
    {
        [SerializeField]
        private GameObject _buttonPrefab;
        [SerializeField]
        private Transform _root;
        [SerializeField]
        private Behaviour[] _disableComponents;

        public Vector3 SpawnOffset = new Vector3(0f, 75f, 0f);

        public static event System.Action<ItemRecord> OnEat;
        public static event System.Action<ItemRecord> OnCallEquip;
        public static event System.Action<ItemRecord> OnTakeSupply;
        public static event System.Action<ItemRecord> OnBuild;
        public static event System.Action<ItemRecord> OnThrow;

        /// <summary>
        /// Static, so every instance sees one selection. SetActive compares it by Id, while
        /// SpawnActionSlots compares it by reference.
        /// </summary>
        private static ItemRecord _activeInventoryRecord;
        public static ItemRecord ActiveInventoryRecord
        {
            get
            {
                return _activeInventoryRecord;
            }
            set
            {
                _activeInventoryRecord = value;
            }
        }

        /// <summary>
        /// The keys decide which item types can be used at all: CanUse, Use, SetActive and
        /// CreateButton all check ContainsKey. ActionNameDictionary needs a label for every key, or
        /// the button's label lookup throws.
        /// </summary>
        public Dictionary<ItemTypes, System.Action<ItemRecord>> ActionDictionary = new Dictionary<ItemTypes, System.Action<ItemRecord>>
        {
            { ItemTypes.Destroy, (id)=>
            {

            } },
            { ItemTypes.Armour, (id)=>
            {
               if(OnCallEquip!=null) OnCallEquip.Invoke(id);
                   Debug.Log($"Use Armour {id}");
            } },
            { ItemTypes.Weapon, (id)=>
            {
               if(OnCallEquip!=null) OnCallEquip.Invoke(id);
                Debug.Log($"Use Weapon {id}"); } },
            { ItemTypes.Consumable, (id)=>
            {
               if(OnEat!=null) OnEat.Invoke(id);
               Debug.Log($"Use Consumable {id}");
            } },
            { ItemTypes.Constructions, (id)=>
            {
               // After raising OnBuild, asks GameUIManager to activate GameCanvasUIController.
               if(OnBuild!=null) OnBuild.Invoke(id);
               GameUIManager.Instance.SetActiveController<GameCanvasUIController>(true);
               Debug.Log($"Use Constructions {id}");
            } },
             { ItemTypes.Supply, (id)=>
            {
               if(OnTakeSupply!=null) OnTakeSupply(id);
               Debug.Log($"Use Supply {id}");
            } },
            {
            ItemTypes.Chest, (id)=>
            {
                SingletonMono<OpenPackManager>.Instance.Initialize(id);
                Debug.Log($"Use Chest {id}");
            } },
            {
            ItemTypes.Crystals, (id)=>
            {
                // With no count left, returns before discarding the record or opening the shop.
                // Otherwise it discards the record through ItemStorageManager and then activates
                // the shop with the given balance.
                if (id.Count <= 0)
                {
                    return;
                }
                ItemStorageManager.Discard(id);
                
                ShopManager.Activate(new ShopBalance()
                {
                    Chance = 1,
                    ItemCount = 300,
                    ShopKey = "ADS_CRYSTAL"
                });
                
                Debug.Log($"Use Crystels {id}");
            } },
        };
        /// <summary>
        /// Button captions, looked up by the same ItemTypes key as the handler.
        /// </summary>
        public Dictionary<ItemTypes, string> ActionNameDictionary = new Dictionary<ItemTypes, string>
        {
            { ItemTypes.Destroy, "Die" },
            { ItemTypes.Armour, "Equip Armour" },
            { ItemTypes.Weapon, "Equip Weapon" },
            { ItemTypes.Consumable, "Eat / Drink" },
            { ItemTypes.Constructions, "Build" },
            { ItemTypes.Supply,"Take" },
            { ItemTypes.Chest,"Open" },
            { ItemTypes.Crystals,"Crash" },
        };

        protected override void Awake()
        {
            base.Awake();
            // Starts hidden and unparented, with no pooled buttons left under _root.
            DisableAndClear();
        }
        void OnEnable()
        {
           
        }

        void OnDisable()
        {
            
        }

        public void SetActive(SimpleUISlot slot)
        {
            if (slot == null)
            {
                DisableAndClear();
                return;
            }
            var record = slot.OnClickData as ItemRecord;

            if (record == null)
            {
                DisableAndClear();
                Debug.LogError($"Not Inventory Record;");
                return;
            }

            // Clicking an item with the same Id again acts as a toggle and closes the menu.
            // Because the match is on Id, a different stack of the same item also closes it.
            if (_activeInventoryRecord != null && record.Id == _activeInventoryRecord.Id)
            {
                DisableAndClear();
                return;
            }
            _activeInventoryRecord = record;
            Debug.Log($"ContextMenu SetActive {record.Id}");
            var type = record.Id.ToItemType();

            // Despawns earlier buttons so the menu never holds more than one.
            SmartPool.Instance.DespawnAll(_root);

            if (ActionDictionary.ContainsKey(type))
            {
                var button = SmartPool.Instance.Spawn(_buttonPrefab, _root, Vector3.one);
                var uiSlot = button.GetComponent<SimpleUISlot>();
                uiSlot.Clear();
                uiSlot.Init(ActionNameDictionary[type], null, default(Color));

                // The callback gets the record passed as click data and checks its count at click
                // time. OnUseFinished and DisableAndClear run even when the count is zero.
                uiSlot.SetCallback((s, obj) =>
                {
                    var rec = obj as ItemRecord;
                    if (rec.Count > 0)
                    {
                        ActionDictionary[type].Invoke(rec);
                    }
                    OnUseFinished?.Invoke(rec);
                    DisableAndClear();
                }, record);
            }
            else
            {
                Debug.LogError(type + " Action Not Found!");
                DisableAndClear();
                return;
            }

            // Parented under the clicked slot, the menu follows it and sits SpawnOffset above it,
            // by default 75 units up.
            transform.SetParent(slot.transform);
            transform.localPosition = Vector3.zero + SpawnOffset;
            transform.localScale = Vector3.one;

            // Turning on _disableComponents is what makes the menu visible; DisableAndClear turns
            // them off again.
            SetActiveBehaviours(true);
        }

        void SetActiveBehaviours(bool state)
        {
            foreach (var item in _disableComponents)
            {
                item.enabled = state;
            }
        }

        /// <summary>
        /// Defaults to the menu's own _root. The despawn is skipped when the pool singleton is not
        /// available.
        /// </summary>
        public void DisableAndClear(Transform root = null)
        {
            if(root == null)
            {
                root = _root;
            }
            if (SmartPool.Instance)
            {
                SmartPool.Instance.DespawnAll(root);
            }
            _activeInventoryRecord = null;
            transform.SetParent(null);
            SetActiveBehaviours(false);
        }

        /// <summary>
        /// Calling this a second time with the same record instance uses the item directly instead
        /// of offering a button.
        /// </summary>
        public void SpawnActionSlots(ItemRecord record, SpawnerUIModule spawner)
        {
            if (record == null)
            {
                spawner.Clear();
                _activeInventoryRecord = null;
                Debug.LogError($"NULL Inventory Record;");
                return;
            }

            var type = record.Id.ToItemType();

            if (_activeInventoryRecord == record)
            {
                Use(record, type);
                spawner.Clear();
                _activeInventoryRecord = null;
                return;
            }

            spawner.Clear();
            _activeInventoryRecord = record;
            spawner.Clear();
            CreateButton(record, type, spawner._root);
        }

        /// <summary>
        /// Types without a handler clear the root instead. The callback uses the captured record
        /// and type, not the click data.
        /// </summary>
        public void CreateButton(ItemRecord record, ItemTypes type, Transform root)
        {
            if (ActionDictionary.ContainsKey(type))
            {
                var button = SmartPool.Instance.Spawn(_buttonPrefab, root, Vector3.one);
                var uiSlot = button.GetComponent<SimpleUISlot>();
                uiSlot.Clear();
                uiSlot.Init(ActionNameDictionary[type], null, default(Color));
                uiSlot.SetCallback((s, obj) =>
                {
                    Use(record, type);
                    DisableAndClear(root);
                }, record);
            }
            else
            {
                DisableAndClear(root);
            }
        }

        /// <summary>
        /// Checks only that the type has a handler, not the item count.
        /// </summary>
        public bool CanUse(ItemRecord record)
        {
            if (record == null)
            {
                return false;
            }
            var type = record.Id.ToItemType();
           return ActionDictionary.ContainsKey(type);
        }

        /// <summary>
        /// Finds the type from the record's Id. It does nothing for a null record, a count of zero
        /// or less, or a type with no handler.
        /// </summary>
        public void Use(ItemRecord record)
        {
            if (record == null)
            {
                return;
            }
            var type = record.Id.ToItemType();
            if(record.Count <= 0 || !ActionDictionary.ContainsKey(type))
            {
                return;
            }
            ActionDictionary[type].Invoke(record);
            // Fires only after a handler has run.
            OnUseFinished?.Invoke(record);
        }

        /// <summary>
        /// Same as the overload above, with the type supplied by the caller.
        /// </summary>
        public void Use(ItemRecord record, ItemTypes type)
        {
            if (record.Count <= 0 || !ActionDictionary.ContainsKey(type))
            {
                return;
            }
            ActionDictionary[type].Invoke(record);
            OnUseFinished?.Invoke(record);
        }

        /// <summary>
        /// Raised after Use runs a handler, and also after a SetActive button click whatever the
        /// count.
        /// </summary>
        public static event System.Action<ItemRecord> OnUseFinished;
    }
}
