// Building: the structure pieces (prefabs that PrefabsManager hands out by name: a foundation that roots a grid, a
// wall that snaps to it and its stone upgrade, a box that stands free), their carcass asset and the build sound;
// in GameScene the build controller, the grid manager, the upgrade manager, the build menu (the workbench-6
// recipes, opened by the HUD menu's BuildButton), the upgrade panel, and the accept / cancel / rotate buttons in the
// touch controls' BuildPanel, which shows while a piece is being placed.
using System.Collections.Generic;
using Game.BuildingsUpgrade;
using Game.BuildSystem;
using Game.BuildSystem.Matrix;
using Game.Environment;
using Game.Environment.Effector;
using Game.Interaction;
using Game.Interaction.GameInteractables;
using Game.UI;
using Game.UI.Build;
using Game.UI.Player;
using Patterns.Portable.UI.UISlot;
using Patterns.Portable.UI.UISlot.Modules;
using Patterns.SaveSystems;
using SciptableObjects.AudioEvents;
using SciptableObjects.Buildings;
using SciptableObjects.SerializableList;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        static class BuildingAssets
        {
            public static CarcassData Carcass, FoundationCarcass;
            public static ScriptableAudio Sound;
            public static GameObjectList Pieces;
            public static GameObject Dot;
            public static SimpleUISlot RecipeSlot, ResourceSlot;
        }

        /// <summary>The tag of the ground that foundations and boxes stand on.</summary>
        public const string GroundTag = "Ground";

        static partial void RegisterBuilding()
        {
            // Storey height 4 and two grid cells to a foundation's 4 units: a neighbour foundation is 2 cells away, a
            // wall stands on an edge, one cell out and one up.
            var foundationCarcass = ScriptableObject.CreateInstance<CarcassData>();
            foundationCarcass.Dots = new[]
            {
                BuildDot("Foundation+X", BuildType.Foundation, new Vector3(4, 0, 0), 0, new Vector3(2, 0, 0)),
                BuildDot("Foundation-X", BuildType.Foundation, new Vector3(-4, 0, 0), 0, new Vector3(-2, 0, 0)),
                BuildDot("Foundation+Z", BuildType.Foundation, new Vector3(0, 0, 4), 0, new Vector3(0, 0, 2)),
                BuildDot("Foundation-Z", BuildType.Foundation, new Vector3(0, 0, -4), 0, new Vector3(0, 0, -2)),
                BuildDot("Wall+X", BuildType.Wall, new Vector3(2, 0.5f, 0), 90, new Vector3(1, 1, 0)),
                BuildDot("Wall-X", BuildType.Wall, new Vector3(-2, 0.5f, 0), 90, new Vector3(-1, 1, 0)),
                BuildDot("Wall+Z", BuildType.Wall, new Vector3(0, 0.5f, 2), 0, new Vector3(0, 1, 1)),
                BuildDot("Wall-Z", BuildType.Wall, new Vector3(0, 0.5f, -2), 0, new Vector3(0, 1, -1)),
            };
            BuildingAssets.FoundationCarcass = foundationCarcass;
            var carcass = ScriptableObject.CreateInstance<CarcassData>();
            carcass.RotationSteps = new[]
            {
                new CarcassRotationStep { BuildType = BuildType.Foundation, Angle = 90 },
                new CarcassRotationStep { BuildType = BuildType.Wall, Angle = 90 },
                new CarcassRotationStep { BuildType = BuildType.Null, Angle = 90 },
            };
            BuildingAssets.Carcass = carcass;
            BuildingAssets.Sound = ScriptableObject.CreateInstance<ScriptableAudio>();
            BuildingAssets.Sound.Clips = new[] { AudioClip.Create("Build", 4410, 1, 44100, false) };

            BuildingAssets.Dot = Engine.CreateAsset(() => Obj("BuildDot"));
            var navMesh = Engine.CreateAsset(() => Obj("DynamicNavMesh"));
            Resources.Register("DynamicNavMesh/" + BuildType.Foundation, () => navMesh);

            BuildingAssets.Pieces = ScriptableObject.CreateInstance<GameObjectList>();
            BuildingAssets.Pieces.Initialize(
                Engine.CreateAsset(() => BuildPiece<BuildData>("WoodenFoundation", BuildType.Foundation, new Vector3(0, 0.25f, 0), new Vector3(4, 0.5f, 4), GroundTag)),
                Engine.CreateAsset(() => BuildPiece<BuildObject>("WoodenWall", BuildType.Wall, new Vector3(0, 2, 0), new Vector3(4, 4, 0.2f))),
                Engine.CreateAsset(() => BuildPiece<BuildObject>("StoneWall", BuildType.Wall, new Vector3(0, 2, 0), new Vector3(4, 4, 0.2f))),
                Engine.CreateAsset(() => BuildPiece<BuildObject>("WoodenBox", BuildType.Null, new Vector3(0, 0.5f, 0), Vector3.one, GroundTag)));

            BuildingAssets.ResourceSlot = Engine.CreateAsset(() => BuildSlot("Cost"));
            BuildingAssets.RecipeSlot = Engine.CreateAsset(() =>
            {
                // A recipe: its result, and below it one slot per resource (have/need).
                var slot = BuildSlot("BuildRecipe");
                Add<Button>(slot.gameObject);
                var resources = Obj("Resources", slot.transform);
                Add<SpawnerUIModule>(slot.gameObject, ("_root", resources.transform), ("_prefab", BuildingAssets.ResourceSlot));
                return slot;
            });

            SceneManager.sceneLoaded -= JoinBuildPanel;
            SceneManager.sceneLoaded += JoinBuildPanel;
        }

        static CarcassDot BuildDot(string name, BuildType type, Vector3 delta, float yaw, Vector3 cell) => new CarcassDot
        {
            Name = name, BuildType = type, WorldLocalDelta = delta, WorldLocalRotation = Quaternion.Euler(0, yaw, 0), MatrixLocalDelta = cell,
        };

        /// <summary>A structure piece: its collider stays off until placed (as "Init Colliders" leaves it in the
        /// editor); the entity that destroys it and the id it is saved under; the wall's upgrade, switched on by Place.</summary>
        static GameObject BuildPiece<T>(string name, BuildType type, Vector3 center, Vector3 size, params string[] tags) where T : BuildObject
        {
            var go = Obj(name);
            var collider = Add<BoxCollider>(go, ("center", center), ("size", size));
            collider.enabled = false;
            Add<DestroyableObject>(go);
            Add<ConstantInstanceID>(go);
            var piece = Add<T>(go, ("BuildType", type), ("Tags", tags), ("Size", Vector3.up), ("_colliders", new List<Collider> { collider }),
                ("combineDeactivate", new GameObjectVector3Pair[0]), ("_activateBehaviours", new MonoBehaviour[0]));
            if (piece is BuildData data)
            {
                data.CarcassAsset = BuildingAssets.FoundationCarcass;
                data.VisualDotPrefab = BuildingAssets.Dot;
            }
            if (name == "WoodenWall")
            {
                var upgrade = Add<BuildingUpgradeInteractable>(go, ("SourceObjectId", 14010002));
                upgrade.enabled = false;
                Set(piece, "_activateBehaviours", new MonoBehaviour[] { upgrade });
            }
            if (name == "WoodenBox")
                Add<ChestInteractable>(go, ("_entity", Add<ChestModule>(go)));
            return go;
        }

        static SimpleUISlot BuildSlot(string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            return Add<SimpleUISlot>(go, ("_text", Label("Text", go.transform)), ("SlotImage", Add<Image>(Obj("Icon", go.transform))));
        }

        static partial void AddBuilding(Transform root)
        {
            var building = Obj("Building", root).transform;
            var controller = Add<BuildController>(Obj("BuildController", building), ("CarcassData", BuildingAssets.Carcass),
                ("Audio", BuildingAssets.Sound));
            controller.BuildEffector = Add<MaterialSwapEffector>(controller.gameObject);
            Add<MatrixManager>(Obj("MatrixManager", building));
            Add<PrefabsManager>(Obj("PrefabsManager", building), ("PrefabsList", BuildingAssets.Pieces));
            // The pieces' interactables (the wall's upgrade, the box) are found by the player's interaction trigger.
            foreach (var piece in BuildingAssets.Pieces.Modules)
                foreach (var interactable in piece.GetComponents<InteractableModule>())
                    interactable.InteractableList = Interactables;

            var uiManager = root.GetComponentInChildren<GameUIManager>(true) ?? Add<GameUIManager>(Obj("GameUI", root));
            var gameCanvas = uiManager.GetComponentInChildren<GameCanvasUIController>(true)
                ?? Add<GameCanvasUIController>(Obj("GameCanvas", uiManager.transform));

            // The build menu: the workbench-6 recipes; a tap on one starts placing its piece.
            var menu = Obj("BuildMenu", gameCanvas.transform);
            var recipes = Obj("Recipes", menu.transform);
            var recipesUi = Add<BuildRecepiesUIController>(recipes, ("_slot", BuildingAssets.RecipeSlot),
                ("Spawner", Add<SpawnerUIModule>(recipes, ("_root", recipes.transform), ("_prefab", BuildingAssets.RecipeSlot))));
            var menuUi = Add<BuildMenuUIController>(menu, ("buildRecepiesUIController", recipesUi));
            Button("CloseButton", menu.transform, () => menuUi.SetActive(false));
            var hudMenu = gameCanvas.GetComponentInChildren<HudMenuUIContoller>(true) ?? Add<HudMenuUIContoller>(Obj("HudMenu", gameCanvas.transform));
            ReportsMenu(Button("BuildButton", hudMenu.transform, () => menuUi.SetActive(true)), "Build");

            // The upgrade panel: owned/needed per resource of the piece's upgrade, and the upgrade button.
            var upgrade = Obj("BuildingUpgrade", gameCanvas.transform);
            var panel = Obj("UpgradePanel", upgrade.transform);
            var list = Obj("Resources", panel.transform);
            var upgradeUi = Add<BuildingUpgradeUIController>(upgrade, ("Panel", panel),
                ("_spawner", Add<SpawnerUIModule>(list, ("_root", list.transform), ("_prefab", BuildingAssets.ResourceSlot))));
            upgradeUi._upgradeButton = Button("UpgradeButton", panel.transform, () => upgradeUi.UpgradeButton(true)).gameObject;
            upgradeUi.CloseButton = Button("CloseButton", panel.transform, () => upgradeUi.UpgradeButton(false)).gameObject;
            Add<BuildingUpgradeManager>(Obj("BuildingUpgradeManager", building), ("_uiController", upgradeUi));
        }

        /// <summary>GameScene built: the touch controls' BuildPanel (shown while a piece is being placed) gets the
        /// placing panel's controller and its accept, cancel and rotate buttons.</summary>
        static void JoinBuildPanel(Scene scene, LoadSceneMode mode)
        {
            if (scene.name != "GameScene") return;
            foreach (var root in scene.GetRootGameObjects())
            {
                var controls = root.GetComponentInChildren<PlayerControllsUIController>(true);
                if (controls == null || controls.BuildPanel == null) continue;
                var panel = controls.BuildPanel.transform;
                var admin = Add<BuildingAdminUIController>(panel.gameObject, ("currentObjectID", Label("ObjectName", panel)));
                Button("AcceptButton", panel, admin.Accept);
                Button("CancelButton", panel, admin.Cansel);
                Button("RotateButton", panel, controls.Rotate);
            }
        }
    }
}
