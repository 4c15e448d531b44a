// The scenes that the game loads by name, each a method that creates its GameObjects with the components and
// serialized references that its scripts need (art is left out).
using GALMEZA.Plugins.Splunk;
using Game.DataBase;
using Patterns.Bundles_Downloader;
using Patterns.Bundles_Downloader.AssetBundleManager;
using Patterns.Bundles_Downloader.UI;
using Patterns.Portable.UI.UIController;
using Patterns.SaveSystems;
using Systems.SceneLoader;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using static Host.Build;
using Object = UnityEngine.Object;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Balance.Prepare runs first, and then each scene name is mapped to the method that builds
        /// that scene. The Menu, Weather, GlobalMap and UseManager scenes are each one empty named
        /// object.
        /// </summary>
        public static void RegisterAll()
        {
            Balance.Prepare();
            SceneManager.Register(Program.BootScene, BootScene);
            // The loading scene is registered under SceneLoaderUIController.Name, so the name that
            // controller loads always matches this builder.
            SceneManager.Register(SceneLoaderUIController.Name, LoadingScene);
            SceneManager.Register("MenuScene", () => Obj("MenuCanvas"));
            SceneManager.Register("GameScene", GameScene);
            SceneManager.Register("Weather", () => Obj("WeatherRoot"));
            SceneManager.Register("GlobalMap", () => Obj("GlobalMapRoot"));
            SceneManager.Register("UseManager", () => Obj("UseManagerRoot"));
            // The part registrations run in this order after the fixed scenes above.
            RegisterInventory(); RegisterCraft(); RegisterBuilding(); RegisterPlayer(); RegisterWorld(); RegisterQuests();
            RegisterShop(); RegisterMap(); RegisterPlatform(); RegisterCutscene(); RegisterAnimals();
        }

        // Each part of the game adds its scenes, prefabs and GameScene objects in its own file (Scenes.<Part>.cs).
        static partial void RegisterInventory();
        static partial void RegisterCraft();
        static partial void RegisterBuilding();
        static partial void RegisterPlayer();
        static partial void RegisterWorld();
        static partial void RegisterQuests();
        static partial void RegisterShop();
        static partial void RegisterMap();
        static partial void RegisterPlatform();
        static partial void RegisterCutscene();
        static partial void RegisterAnimals();
        /// <summary>
        /// Each Add part gets GameScene's root, so all of its objects end up under GameRoot.
        /// </summary>
        static partial void AddInventory(Transform root);
        static partial void AddCraft(Transform root);
        static partial void AddBuilding(Transform root);
        static partial void AddPlayer(Transform root);
        static partial void AddWorld(Transform root);
        static partial void AddQuests(Transform root);
        static partial void AddShop(Transform root);
        static partial void AddMap(Transform root);
        static partial void AddPlatform(Transform root);
        static partial void AddCutscene(Transform root);
        static partial void AddAnimals(Transform root);
        /// <summary>
        /// This one gets the Managers transform, so whatever it creates is kept across scene loads
        /// together with the managers.
        /// </summary>
        static partial void AddBootPlatform(Transform managers);

        /// <summary>GameScene: the island the player plays on.</summary>
        static void GameScene()
        {
            var root = Obj("GameRoot").transform;
            // First, so that its OnEnable reads the slot's new-game flag before the session writes it.
            Add<SaveController>(Obj("SaveController", root));
            AddInventory(root); AddCraft(root); AddBuilding(root); AddWorld(root); AddQuests(root);
            AddShop(root); AddMap(root); AddPlatform(root); AddCutscene(root); AddAnimals(root);
            // Player is added after every other part of GameScene.
            AddPlayer(root);
        }

        /// <summary>
        /// The boot scene: ProjectManager with its panels and loaders, and the managers that live for the
        /// whole run (kept across scene loads, as the boot scene keeps them).
        /// </summary>
        static void BootScene()
        {
            // Managers is created without a parent; every manager below is its child.
            var managers = Obj("Managers");
            Add<ServerManager>(Obj("ServerManager", managers.transform));
            Add<SceneLoader>(Obj("SceneLoader", managers.transform));
            Add<SceneLoaderReferencies>(Obj("SceneLoaderReferencies", managers.transform));
            Add<DataBaseManager>(Obj("DataBaseManager", managers.transform));
            Add<SplunkController>(Obj("SplunkController", managers.transform));
            AddBootPlatform(managers.transform);
            // DontDestroyOnLoad keeps a root object together with all its children, so every
            // manager above, including those from AddBootPlatform, outlives later scene loads.
            Object.DontDestroyOnLoad(managers);

            var canvas = Obj("BootCanvas").transform;
            // Unity UI needs an EventSystem in the scene to deliver clicks, such as the agree
            // button's.
            Add<EventSystem>(Obj("EventSystem"));
            var start = Add<UIController>(Obj("StartPanel", canvas));
            Label("Title", start.transform, "Loading...");

            var privacy = Add<PrivacyPolicyUIController>(Obj("PrivacyPolicy", canvas));
            Label("Text", privacy.transform, "Privacy policy");
            // Clicking the button calls privacy.Agree.
            Button("AgreeButton", privacy.transform, privacy.Agree);

            // The update panel gets its labels and slider through its public fields, not through
            // named serialized fields.
            var update = Add<UpdateDataUIController>(Obj("UpdateData", canvas));
            update.Title = Label("Title", update.transform);
            update.Message = Label("Message", update.transform);
            update.Error = Label("Error", update.transform);
            update.Progress = Slider("Progress", update.transform);

            var bundles = Add<BundleManagerUIController>(Obj("BundleManager", canvas));
            bundles.Status = Label("Status", bundles.transform);
            bundles.Progress = Slider("Progress", bundles.transform);

            // The name/value pairs fill the named serialized fields. BalanceLoader stays in the
            // boot scene's hierarchy, while BundlesLoader sits under Managers and so persists.
            var balanceLoader = Add<BalanceLoader>(Obj("BalanceLoader"), ("_uiController", update));
            var bundlesLoader = Add<BundlesLoader>(Obj("BundlesLoader", managers.transform), ("_uiController", bundles));
            // ProjectManager gets the start panel, the privacy panel, both loaders and the bundle
            // UI, all of which are created above, so this has to come last.
            Add<ProjectManager>(Obj("ProjectManager"),
                ("_controller1", start), ("_privacyController", privacy), ("_loader1", balanceLoader),
                ("_loader2", bundlesLoader), ("_UiController", bundles));
        }

        /// <summary>The loading panel scene that SceneLoaderUIController.Instance loads additively.</summary>
        static void LoadingScene()
        {
            var root = Obj("SceneLoaderCanvas");
            // The panel is a child of the canvas, so the controller on the root can show and hide
            // it apart from the canvas.
            var panel = Obj("LoadingPanel", root.transform);
            Label("Text", panel.transform, "Loading...");
            // The controller sits on the canvas root and gets the panel and its progress slider.
            Add<SceneLoaderUIController>(root, ("_panel", panel), ("_progressBar", Slider("Progress", panel.transform)));
        }
    }
}
