// Inventory, equipment, quick slots, chests, inbox and packs: their managers and the player canvas (inventory menu
// with the inventory grid, the inventory's quick bar, the chest panel and the inbox, and the pack-opening reel) in
// GameScene; the quick bar and the items log on the HUD; a chest and a sack of loot on the island; the sack prefab
// that DropModule spills what does not fit into ("Items/Sack").
using Game;
using Game.Character.PersonEquip;
using Game.DataBase.Classes;
using Game.Interaction.GameInteractables;
using Game.Inventory;
using Game.QuickSlots;
using Game.UI;
using Game.UI.Player;
using Patterns.Portable.UI.Buttons;
using Patterns.Portable.UI.UISlot;
using Patterns.Portable.UI.UISlot.Modules;
using Patterns.SaveSystems;
using Systems.Pool;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        static class InventoryAssets
        {
            public static SimpleUISlot InventorySlot, ChestSlot, QuickSlot, InboxSlot, RewardSlot, ContextButton, LogEntry;
            public static GameObject Sack;
        }

        static partial void RegisterInventory()
        {
            InventoryAssets.InventorySlot = Engine.CreateAsset(() => Slot("InventorySlot", true));
            InventoryAssets.ChestSlot = Engine.CreateAsset(() => Slot("ChestSlot", false));
            InventoryAssets.InboxSlot = Engine.CreateAsset(() => Slot("InboxSlot", true));
            InventoryAssets.RewardSlot = Engine.CreateAsset(() => Slot("RewardSlot", false));
            InventoryAssets.ContextButton = Engine.CreateAsset(() => Slot("ContextButton", false));
            InventoryAssets.LogEntry = Engine.CreateAsset(() => Slot("LogEntry", false));
            InventoryAssets.QuickSlot = Engine.CreateAsset(() =>
            {
                // A tap on a used quick slot shows its "Use" confirmation, a slot of its own.
                var slot = Slot("QuickSlot", false);
                var confirm = Slot("UseConfirm", true);
                confirm.transform.SetParent(slot.transform, false);
                confirm.gameObject.SetActive(false);
                Add<ConfirmationUISlot>(slot.gameObject, ("_slot", confirm));
                return slot;
            });
            InventoryAssets.Sack = Engine.CreateAsset(() => Sack("Sack"));
            Resources.Register("Items/Sack", () => InventoryAssets.Sack);
        }

        /// <summary>A UI slot: button, count text and icon; with a description text when named.</summary>
        static SimpleUISlot Slot(string name, bool described)
        {
            var go = new GameObject(name, typeof(RectTransform));
            Add<Button>(go);
            var slot = Add<SimpleUISlot>(go, ("_text", Label("Text", go.transform)),
                ("SlotImage", Add<Image>(Obj("Icon", go.transform))));
            if (described) Add<DescriptionUIModule>(go, ("_description", Label("Name", go.transform)));
            return slot;
        }

        /// <summary>A sack of loot on the ground: picking it up (DropInteractable.Use) gives all its items.</summary>
        static GameObject Sack(string name, Transform parent = null, params DropItem[] items)
        {
            var go = Obj(name, parent);
            var drop = Add<DropModule>(go, ("_dropItems", items));
            Add<DropInteractable>(go, ("_entity", drop), ("_isPickupAble", items.Length > 0));
            return go;
        }

        static partial void AddInventory(Transform root)
        {
            var managers = Obj("InventoryManagers", root).transform;
            Add<ItemStorageManager>(Obj("ItemStorageManager", managers));
            Add<SmartPool>(Obj("SmartPool", managers));

            // The game's UI: its manager shows one child at a time (the HUD canvas, the player canvas...).
            var uiManager = root.GetComponentInChildren<GameUIManager>(true) ?? Add<GameUIManager>(Obj("GameUI", root));
            var gameCanvas = uiManager.GetComponentInChildren<GameCanvasUIController>(true)
                ?? Add<GameCanvasUIController>(Obj("GameCanvas", uiManager.transform));
            var hud = gameCanvas.Hud != null ? gameCanvas.Hud.transform : Obj("Hud", gameCanvas.transform).transform;
            if (gameCanvas.Hud == null) gameCanvas.Hud = hud.gameObject;
            var playerCanvas = uiManager.GetComponentInChildren<PlayerCanvasUIController>(true);
            if (playerCanvas == null)
            {
                var tabs = Obj("Tabs", Obj("PlayerCanvas", uiManager.transform, false).transform);
                playerCanvas = Add<PlayerCanvasUIController>(tabs.transform.parent.gameObject);
                var inventoryTab = Add<GameButton>(Obj("InventoryTab", tabs.transform));
                var craftTab = Add<GameButton>(Obj("CraftTab", tabs.transform));
                var group = Add<GameButtonGroup>(tabs, ("_buttons", new System.Collections.Generic.List<GameButton> { inventoryTab, craftTab }));
                playerCanvas.TabsPanel = Add<PlayerTabsUIController>(tabs, ("activeGroup", group),
                    ("inventoryTab", inventoryTab), ("craftTab", craftTab));
            }
            var player = playerCanvas.transform;

            // The inventory menu: the grid, the inventory's quick bar (a tap clears a slot, a drop sets it), and the
            // panels shown beside the grid (the chest).
            var menu = Add<InventoryMenuUIController>(Obj("InventoryMenu", player));
            var grid = Obj("InventoryGrid", menu.transform);
            Add<InventoryUIController>(grid, ("_spawner", Spawner(grid, InventoryAssets.InventorySlot)));
            var inventoryBar = Obj("InventoryQuickBar", menu.transform);
            var inventoryQuick = Add<QuickSlotsUIController>(inventoryBar, ("_spawner", Spawner(inventoryBar, InventoryAssets.QuickSlot)), ("IsUse", false));

            var chestPanel = Obj("ChestPanel", menu.transform);
            var chestUi = Add<ChestUIController>(chestPanel, ("_buttonGroup", Add<GameButtonGroup>(chestPanel)),
                ("_rootTransform", Obj("ChestSlots", chestPanel.transform).transform), ("_slotPrefab", InventoryAssets.ChestSlot.gameObject));
            Button("TakeAllButton", chestPanel.transform, chestUi.TakeAll);
            Set(menu, "_uiControllers", new System.Collections.Generic.List<Patterns.Portable.UI.UIController.UIController> { chestUi });

            var inbox = Obj("Inbox", menu.transform);
            var inboxButton = Obj("InboxButton", inbox.transform);
            var badge = Obj("Badge", inboxButton.transform);
            var inboxUi = Add<InboxUIController>(inbox, ("_spawner", Spawner(Obj("InboxSlots", inbox.transform), InventoryAssets.InboxSlot)),
                ("prefab", InventoryAssets.InboxSlot),
                ("indicator", Add<GameButtonIndicator>(inboxButton, ("_badge", badge), ("_text", Label("Count", badge.transform)))));
            Add<Button>(inboxButton).onClick.AddListener(inboxUi.Spawn);
            Button("CloseButton", menu.transform, () => uiManager.SetActivePanel(gameCanvas.gameObject));

            // The pack-opening reel: the slots of the pack's rewards line up and scroll past the marker.
            var openPack = Obj("OpenPack", player);
            var packPanel = Obj("PackPanel", openPack.transform);
            var reel = Obj("Reel", packPanel.transform);
            var reelContent = new GameObject("ReelContent", typeof(RectTransform));
            reelContent.transform.SetParent(reel.transform, false);
            ((RectTransform)reelContent.transform).sizeDelta = new Vector2(2400f, 100f);
            Add<HorizontalLayoutGroup>(reelContent);
            var takeButton = Obj("TakeButton", packPanel.transform);
            var packUi = Add<OpenPackUIController>(openPack, ("name", Label("PackName", packPanel.transform)),
                ("icon", Add<Image>(Obj("PackIcon", packPanel.transform))), ("ScrollRect", Add<ScrollRect>(reel)),
                ("root", (RectTransform)reelContent.transform), ("targetDot", Obj("TargetDot", reel.transform).transform),
                ("simpleUiSlot", InventoryAssets.RewardSlot.gameObject), ("panel", packPanel),
                ("anim", Add<Animation>(packPanel)), ("text", Label("Hint", packPanel.transform, "Tap to open")),
                ("takeButton", takeButton), ("CountText", Label("PackCount", packPanel.transform)));
            Button("OpenButton", packPanel.transform, packUi.StartOpen);
            Button("SpeedButton", packPanel.transform, packUi.AddSpeed);
            Add<Button>(takeButton).onClick.AddListener(() => packUi.SetActive(false));
            playerCanvas.openPackPanel = packUi;
            Add<OpenPackManager>(Obj("OpenPackManager", managers), ("controller", packUi));

            // The HUD: the quick bar (a tap asks to use the item) and the items log.
            var quickBar = Obj("QuickSlotsBar", hud);
            var hudQuick = Add<QuickSlotsUIController>(quickBar, ("_spawner", Spawner(quickBar, InventoryAssets.QuickSlot)), ("IsUse", true));
            Add<QuickSlotsManager>(Obj("QuickSlotsManager", managers), ("_uiController", hudQuick), ("_inventoryController", inventoryQuick));
            Add<ItemsLogManager>(Obj("ItemsLogManager", managers), ("prefab", InventoryAssets.LogEntry.gameObject),
                ("root", Obj("ItemsLog", hud).transform));
            // The HUD menu's inventory button (NewGameCutscene hides the menu until the opening's tutorial ends).
            var hudMenu = gameCanvas.GetComponentInChildren<HudMenuUIContoller>(true) ?? Add<HudMenuUIContoller>(Obj("HudMenu", gameCanvas.transform));
            ReportsMenu(Button("InventoryButton", hudMenu.transform, () =>
            {
                uiManager.SetActivePanel(playerCanvas.gameObject);
                playerCanvas.SetActivePanel(menu.gameObject);
                menu.SetActivePanel(null);
            }), "Inventory");

            // The context menu over a tapped inventory slot: one button for what the item's type allows.
            var context = Obj("ContextMenu", root);
            Add<ContextMenuUIController>(context, ("_buttonPrefab", InventoryAssets.ContextButton.gameObject),
                ("_root", Obj("Buttons", context.transform).transform), ("_disableComponents", new Behaviour[] { Add<Image>(context) }));

            // On the island: a chest (its items are the slot database's records of its handler) and a sack of loot.
            var chest = Obj("Chest", root);
            chest.transform.position = new Vector3(12f, 0f, 10f);
            Add<ConstantInstanceID>(chest, ("_handlerId", 1001));
            var chestModule = Add<ChestModule>(chest);
            Add<ChestInteractable>(chest, ("_entity", chestModule));
            Sack("LootSack", root,
                new DropItem(12020001, "StoneAxe", 1, 1f), new DropItem(13000001, "Apple", 3, 1f), new DropItem(10000001, "Wood", 45, 1f),
                new DropItem(11010001, "WoodenArmour", 1, 1f), new DropItem(16000001, "SurvivalPack", 2, 1f))
                .transform.position = new Vector3(11f, 0f, 11f);
        }

        static SpawnerUIModule Spawner(GameObject go, SimpleUISlot prefab) =>
            Add<SpawnerUIModule>(go, ("_root", go.transform), ("_prefab", prefab));
    }
}
