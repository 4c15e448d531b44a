/*
 * Shows what a recipe needs and whether crafting can start. SpawnRecepies rebuilds pooled resource
 * slots under a root. Each slot shows the amount owned against the amount needed, which is scaled
 * by CraftManager.CurrentMultiplier, and turns red-grey when short. Clicking a slot asks
 * RecepiesUiController to list recipes for that resource. SetActiveCraftButton turns a
 * CanCraftResult into button and message visibility and raises OnCraftInfoSet. The last two
 * methods pass multiplier changes on to CraftManager and show the craft time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Game.DataBase.Classes;
using System.Linq;
using Game.Constants;
using Game.Inventory;
using Game.Craft;
using Patterns.Portable.UI.UIController;
using Patterns.Portable.UI.UISlot;
using Patterns.Portable.Singletons;
using Systems.Pool;

namespace Game.UI.Craft
{
    public class CraftCheckUIController : UIController
    {
        [SerializeField]
        private Transform _resourcesRoot;
        [SerializeField]
        private GameObject _resourcePrefab;

        [Header("Multiplier")]
        [SerializeField]
        private Text TimerText;
        [SerializeField]
        private GameObject NotEnoughtPanel;
        [SerializeField]
        private Text NotEnoughtText;
        [SerializeField]
        private GameObject ActivateButton;
        
        public static event Action<bool> OnCraftInfoSet;

        public void SpawnRecepies(CraftRecord[] records, Transform root = null)
        {
            // The root defaults to _resourcesRoot. Despawning comes before the null check, so
            // passing null records simply empties the root.
            if(root == null)
            {
                root = _resourcesRoot;
            }

            SmartPool.Instance.DespawnAll(root);

            if (records == null)
            {
                return;
            }

            foreach (var craftRecord in records)
            {
                var matSlot = SmartPool.Instance.Spawn(_resourcePrefab, root, Vector3.one);
                var slot = matSlot.GetComponent<SimpleUISlot>();

                // Adds up counts across all inventory stacks with this resource id. For example,
                // stacks of 3 and 4, a need of 2 and a multiplier of 3 give "7/6", shown in white.
                var recordsByResource = ItemStorageManager.Instance.inventoryStorage.AllRecords.Where(x => x.Id == craftRecord.ResourceId).ToList();

                var count = recordsByResource.Sum(x => x.Count);

                var text = string.Format("{0}/{1}", count, craftRecord.ResourceCount * CraftManager.Instance.CurrentMultiplier);

                slot.Clear();
                slot.Init(text, craftRecord.ResourceId.ToSprite(), Color.white);
                // Red-grey when the owned total is below need × multiplier, white otherwise.
                slot.SetTextColor(recordsByResource == null || count < craftRecord.ResourceCount * CraftManager.Instance.CurrentMultiplier ? Color.red + Color.grey : Color.white);
                slot.SetCallback((s, obj) =>
                {
                    // obj is the craftRecord handed to SetCallback below.
                    CraftManager.Instance.RecepiesUiController.CreateSlotsByResult(obj as CraftRecord);
                }, craftRecord);
            }
        }

        /// <summary>
        /// pivot is read only in the Workbench and PlayerLevel cases, so the CantCraft path can
        /// pass null.
        /// </summary>
        public void SetActiveCraftButton(CraftManager.CanCraftResult state, CraftPivot pivot)
        {
            switch (state)
            {
                case CraftManager.CanCraftResult.Yes:
                    //Can Craft
                    ActivateButton.SetActive(true);
                    NotEnoughtPanel.SetActive(false);

                    // Only the Yes case reports true, and it is the only case that shows the craft
                    // button.
                    OnCraftInfoSet?.Invoke(true);
                    break;
                case CraftManager.CanCraftResult.Resources:
                    ActivateButton.SetActive(false);
                    NotEnoughtPanel.SetActive(true);
                    NotEnoughtText.enabled = true;
                    NotEnoughtText.text = "Not enought resources.";
                    NotEnoughtText.color = Color.red + Color.gray;

                    OnCraftInfoSet?.Invoke(false);
                    break;
                case CraftManager.CanCraftResult.Workbench:
                    ActivateButton.SetActive(false);
                    NotEnoughtPanel.SetActive(true);
                    NotEnoughtText.enabled = true;
                    NotEnoughtText.color = Color.red + Color.gray;
                    // WorkbenchType is cast to the Workbench enum, so the message uses that enum
                    // member's name.
                    NotEnoughtText.text = "I need a " + ((Workbench)pivot.WorkbenchType);

                    OnCraftInfoSet?.Invoke(false);
                    break;
                case CraftManager.CanCraftResult.PlayerLevel:
                    ActivateButton.SetActive(false);
                    NotEnoughtPanel.SetActive(true);
                    NotEnoughtText.enabled = true;
                    NotEnoughtText.color = Color.red + Color.gray;
                    NotEnoughtText.text = "Level " + pivot.PlayerLevel;

                    OnCraftInfoSet?.Invoke(false);
                    break;
                case CraftManager.CanCraftResult.CantCraft:
                    ActivateButton.SetActive(false);
                    NotEnoughtPanel.SetActive(true);
                    NotEnoughtText.enabled = true;
                    NotEnoughtText.color = Color.red + Color.gray;
                    NotEnoughtText.text = "This item can not be created.";

                    OnCraftInfoSet?.Invoke(false);
                    break;
                default:
                    // Any value outside the five handled results throws.
                    throw new ArgumentOutOfRangeException("state", state, null);
            }
        }
        public void ChangeMultiplier(int delta)
        {
            // The multiplier is kept in CraftManager; CraftPanelUIController hears the change
            // through OnMultiplierChange and rebuilds the slots.
            CraftManager.Instance.ChangeMultiplier(delta);
        }

        public void UpdateCraftTime(string text)
        {
            TimerText.text = text;
        }
    }
}
