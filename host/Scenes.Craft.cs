// Crafting: in GameScene the craft manager, the crafting menu of the player canvas (the recipe list, the craft panel
// with have/need per resource, the reason a recipe can't be made, the multiplier, the progress, take, cancel and
// accelerate), the HUD menu's craft button (crafting by hand) with its badge, and a workbench on the island (a
// crafting table whose world bar shows its craft); the recipe and resource slot prefabs and the world bar prefab
// ("SimpleWorldCanvas") that WorldCanvasProgress loads.
using Game;
using Game.Craft;
using Game.Craft.Workbenches;
using Game.Environment;
using Game.UI;
using Game.UI.Craft;
using Game.UI.Player;
using Patterns.Portable.UI.Buttons;
using Patterns.Portable.UI.UISlot;
using Patterns.Portable.UI.UISlot.Modules;
using Patterns.SaveSystems;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        static class CraftAssets
        {
            public static SimpleUISlot RecipeSlot, ResourceSlot;
            public static GameObject WorldCanvas;
        }

        static partial void RegisterCraft()
        {
            CraftAssets.RecipeSlot = Engine.CreateAsset(() => CraftSlot("RecipeSlot"));
            CraftAssets.ResourceSlot = Engine.CreateAsset(() => CraftSlot("ResourceSlot"));
            CraftAssets.WorldCanvas = Engine.CreateAsset(() =>
            {
                var go = Obj("SimpleWorldCanvas");
                Add<SimpleWorldCanvas>(go, ("_canvas", Add<Canvas>(go)), ("_fillImage", Add<Image>(Obj("Fill", go.transform))),
                    ("_text", Label("Text", go.transform)));
                return go;
            });
            Resources.Register("SimpleWorldCanvas", () => CraftAssets.WorldCanvas);
        }

        /// <summary>A craft slot: a tap runs its callback; its text (name, or have/need) and icon.</summary>
        static SimpleUISlot CraftSlot(string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            Add<Button>(go);
            return Add<SimpleUISlot>(go, ("_text", Label("Text", go.transform)), ("SlotImage", Add<Image>(Obj("Icon", go.transform))));
        }

        static partial void AddCraft(Transform root)
        {
            var uiManager = root.GetComponentInChildren<GameUIManager>(true) ?? Add<GameUIManager>(Obj("GameUI", root));
            var gameCanvas = uiManager.GetComponentInChildren<GameCanvasUIController>(true)
                ?? Add<GameCanvasUIController>(Obj("GameCanvas", uiManager.transform));
            var playerCanvas = uiManager.GetComponentInChildren<PlayerCanvasUIController>(true);

            // The crafting menu: the recipes the bench (or the hand) offers, and the panel of the chosen one.
            var menu = Add<CraftingMenuUIController>(Obj("CraftingMenu", playerCanvas.transform));
            var recipes = Obj("Recipes", menu.transform);
            var recipesUi = Add<CraftRecepiesUIController>(recipes,
                ("Spawner", Add<SpawnerUIModule>(recipes, ("_root", recipes.transform), ("_prefab", CraftAssets.RecipeSlot))));

            var panel = Obj("CraftPanel", menu.transform);
            var panelUi = panel.AddComponent<CraftPanelUIController>();
            var check = Obj("CheckPanel", panel.transform);
            var reason = Obj("ReasonPanel", check.transform);
            var checkUi = Add<CraftCheckUIController>(check, ("_resourcesRoot", Obj("Resources", check.transform).transform),
                ("_resourcePrefab", CraftAssets.ResourceSlot.gameObject), ("TimerText", Label("Time", check.transform)),
                ("NotEnoughtPanel", reason), ("NotEnoughtText", Label("Reason", reason.transform)),
                ("ActivateButton", Button("StartButton", check.transform, panelUi.StartCraft).gameObject));
            Button("PlusButton", check.transform, () => checkUi.ChangeMultiplier(1));
            Button("MinusButton", check.transform, () => checkUi.ChangeMultiplier(-1));

            var progress = Obj("ProgressPanel", panel.transform);
            var progressUi = Add<CraftProgressUIConroller>(progress, ("_progressSlider", Slider("Progress", progress.transform)),
                ("_timeText", Label("TimeLeft", progress.transform)));
            Button("AccelerateButton", progress.transform, panelUi.AccelerateCraft);
            Button("CancelButton", progress.transform, panelUi.CancelCraft);

            var take = Obj("TakePanel", panel.transform);
            Button("TakeButton", take.transform, panelUi.TakeCrafted);
            Set(panelUi, "checkPanelController", checkUi);
            Set(panelUi, "craftProgressController", progressUi);
            Set(panelUi, "_resultsRoot", Obj("Results", panel.transform).transform);
            Set(panelUi, "_resourcePrefab", CraftAssets.ResourceSlot.gameObject);
            Set(panelUi, "PanelName", Label("Name", panel.transform));
            Set(panelUi, "DescriptionText", Label("Description", panel.transform));
            panelUi.TakePanel = take;
            Button("CloseButton", menu.transform, playerCanvas.OpenHud);

            Add<CraftManager>(Obj("CraftManager", root), ("RecepiesUiController", recipesUi), ("PanelUiController", panelUi));

            // The HUD menu's craft button opens crafting by hand; its badge tells of new recipes and finished crafts.
            var hudMenu = gameCanvas.GetComponentInChildren<HudMenuUIContoller>(true) ?? Add<HudMenuUIContoller>(Obj("HudMenu", gameCanvas.transform));
            var craftButton = ReportsMenu(Button("CraftButton", hudMenu.transform, () => CraftManager.Instance.SetActiveWorkbench(null)), "Craft");
            var badge = Obj("Badge", craftButton.transform);
            hudMenu.Craft = Add<GameButtonIndicator>(craftButton.gameObject, ("_badge", badge), ("_text", Label("Count", badge.transform)));

            // On the island: a crafting table (its CraftWorkbenchBalance row is named after it), saved under its id.
            var bench = Obj("Workbench", root);
            bench.transform.position = new Vector3(14f, 0f, 8f);
            Add<BoxCollider>(bench);
            Add<DestroyableObject>(bench);
            Add<ConstantInstanceID>(bench, ("_handlerId", 4001));
            Add<WorkbenchModule>(bench);
            Add<WorkbenchInteractable>(bench, ("InteractableList", Interactables));
        }
    }
}
