/*
 * Draws one row of quick-slot cells through a SpawnerUIModule, one cell per entry of the given
 * array, and wires each cell's click and drop behaviour. A cell shows its item's sprite and the
 * total count of that item Id across all inventory records. With IsUse set, a click opens a "Use"
 * confirmation; otherwise a click removes the quick slot through QuickSlotsManager. Every cell
 * gets a DropUIModule whose handler is QuickSlotsManager, so drops onto cells reach its
 * HandleDrop.
 */
using System.Linq;
using Game.Constants;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Inventory;
using Game.UI;
using Patterns.Portable.Singletons;
using Patterns.Portable.UI.UISlot;
using Patterns.Portable.UI.UISlot.Modules;
using Patterns.Portable.UI.UISlot.Modules.uGUI;
using UnityEngine;

namespace Game.QuickSlots
{
    public class QuickSlotsUIController : MonoBehaviour
    {
        [SerializeField] private SpawnerUIModule _spawner;
        /// <summary>
        /// Chooses the click behaviour: true opens a use confirmation, false removes the slot.
        /// </summary>
        [SerializeField] private bool IsUse;

        public void SpawnAll(ItemRecord[] records) {
            for (int i = 0; i < records.Length; i++) {
                var newSlot = _spawner.Spawn(null);
                newSlot.transform.rotation = Quaternion.identity;
                // A null entry or an item Id of 0 is drawn as an empty cell.
                if (records[i] != null && records[i].Id != 0) {
                    InitializeRecord(i, records[i]);
                }
                else {
                   newSlot.Clear();
                }
                newSlot.FirstOrCreate<DropUIModule>(null).SetHandler(QuickSlotsManager.Instance);
            }
        }

        public void DespawnAll() {
            _spawner.Clear();
        }

        public void InitializeRecord(int index, ItemRecord record ) {
            // An index outside the spawned cells is ignored, so cells must be spawned by SpawnAll
            // before records are shown.
            if (index < 0 || index >= _spawner._spawned.Count) return;
            if (record == null) {
                ClearSlot(_spawner[index]);
                return;
            }
            // A Count 0 record is replaced by a held inventory stack with the same Id through
            // SetSlot, which calls back into InitializeRecord for both views with that stack.
            if (record.Count == 0) {
                var secondRecord = ItemStorageManager.Instance.inventoryStorage.FilteredRecord(x => x.Id == record.Id);
                if (secondRecord != null) {
                    QuickSlotsManager.Instance.SetSlot(index, secondRecord);
                    return;
                }
            }
            var records = ItemStorageManager.Instance.inventoryStorage.FilteredRecords(x => (x.Id == record.Id));
            // Example: stacks of 10 and 4 of the same Id show "14".
            var resultCount = records.Sum(x => x.Count);
            _spawner[index].Init(resultCount.ToString(), record.Id.ToSprite(), Color.white);
            
            if (IsUse) {
                var confirm = _spawner[index].FirstOrCreate<ConfirmationUISlot>(null);
                confirm.FirstOrCreate<DescriptionUIModule>(null).SetDescription("Use");
                confirm.SetCallback((s, rec) => { ContextMenuUIController.Instance.Use(record); },
                                    record);
           
                _spawner[index].SetCallback((s, rec) => {
                                                // The confirmation opens only while the record
                                                // captured at setup still has Count above 0.
                                                if (record.Count > 0) {
                                                    confirm.SetActive(true);
                                                }
                                            }, record);
            }
            else {
                _spawner[index].SetCallback((s, rec) => {
                                                // The index is captured when the cell is set up, so
                                                // the click clears that array position.
                                                QuickSlotsManager.Instance.RemoveQuickSlot(index);
                                            }, null);
            }
        }
        public int GetIndex(SimpleUISlot slot) {
            return _spawner._spawned.IndexOf(slot);
        }
        private void ClearSlot(SimpleUISlot slot) {
            slot.Clear();
            slot.FirstOrCreate<DropUIModule>(null).SetHandler(QuickSlotsManager.Instance);
        }

        public void RemoveSlot(ItemRecord inventoryRecord) {
            // Finds the cell whose click data has the same item Id; when there is none, nothing
            // changes.
            var currentSlot = _spawner.GetSlot(x => (x.OnClickData as ItemRecord)?.Id == inventoryRecord.Id);
            if(currentSlot)
                ClearSlot(currentSlot);
        }

        public void RemoveSlot(int position) {
            var currentSlot = _spawner[position];
            if(currentSlot)
                ClearSlot(currentSlot);
        }
    }
}
