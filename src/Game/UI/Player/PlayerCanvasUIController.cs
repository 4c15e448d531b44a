/*
 * Root controller of the player's inventory and crafting canvas. It tracks which child panel is
 * active, highlights the matching tab and tells listeners when the canvas opens or closes. Panel
 * switches go through SetActivePanel or SetActiveController, and both end in the activeController
 * setter. Closing the canvas is blocked while the pack-opening panel is showing.
 */
using UnityEngine;
using Patterns.Portable.Singletons;
using Patterns.Portable.UI.UIController;
using Game.Craft;

namespace Game.UI.Player
{
    public class PlayerCanvasUIController : UIControllerParent
    {
        public static event System.Action<bool> OnActivateInventory;

        /// <summary>
        /// When the canvas opens, the active child panel is reinitialized. OnActivateInventory is
        /// raised on both opening and closing.
        /// </summary>
        public override void OnActivate(bool state)
        {
            if (state)
            {
                if (activeController)
                {
                    activeController.Initialize();
                }
            }

            if (OnActivateInventory != null)
                OnActivateInventory(state);
        }

        public PlayerTabsUIController TabsPanel;
        public OpenPackUIController openPackPanel;
        private UIController _activeController;

        UIController activeController
        {
            get
            {
                return _activeController;
            }
            set
            {
                _activeController = value;
                if (_activeController)
                {
                    // Only an exact InventoryMenuUIController selects the inventory tab. Any other
                    // controller type, subclasses included, selects the craft tab.
                    TabsPanel.SetButton(_activeController.GetType() == typeof(InventoryMenuUIController) ? TabsPanel.inventoryTab : TabsPanel.craftTab);
                }
            }
        }

        public override void SetActivePanel(GameObject go)
        {
            var controller = SetActiveController(go);
            activeController = controller;
        }

        [ContextMenu("Initialize Editor")]
        void Reset()
        {
            TabsPanel = GetComponentInChildren<PlayerTabsUIController>();
            openPackPanel = GetComponentInChildren<OpenPackUIController>();
        }

        /// <summary>
        /// After the base setup, every child panel starts hidden until one is chosen.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            foreach (var controller in UIControllers)
            {
                controller.SetActive(false);
            }
        }

        public void OpenHud()
        {
            // The workbench link is cleared first, so the crafting state no longer points at a
            // workbench once the HUD canvas takes over.
            SingletonMono<CraftManager>.Instance.ActiveWorkbenchInteractable = null;
            GameUIManager.Instance.SetActiveController<GameCanvasUIController>(true);
        }

        public override T SetActiveController<T>(bool value)
        {
            activeController = (UIController)base.SetActiveController<T>(value);
            return (T)(object)activeController;
        }

        /// <summary>
        /// While the pack panel is open, the call is ignored for both showing and hiding. A normal
        /// hide also closes the pack panel.
        /// </summary>
        public override void SetActive(bool state)
        {
            if (openPackPanel.IsActive())
            {
                return;
            }
            base.SetActive(state);

            if (state == false)
            {
                openPackPanel.SetActive(false);
            }
        }
    }
}
