// Platform services and settings: sign-in, cloud save, leaderboard, notifications, analytics, settings, resolution
// and sprites live in the boot scene's Managers (kept across loads); the pause and settings panels, the sign-in
// button and the player icon in GameScene; the dialogs in "ErrorScene", which GameDialog loads additively.
using Game;
using Game.UI;
using Patterns;
using SciptableObjects.ScriptableEvents;
using Services.Analytics;
using Services.GooglePlayService;
using Systems.AdvancedFramesCounter;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        static partial void RegisterPlatform()
        {
            SceneManager.Register("ErrorScene", ErrorScene);
        }

        /// <summary>The item icons' atlas: the art is missing, so each item of the balance gets a blank sprite of its name.</summary>
        static SpriteAtlas ItemIcons()
        {
            // The atlas is created before the database check, so SpriteManager gets an atlas
            // object even when no names are read.
            var atlas = new SpriteAtlas();
            // The balance database is looked for under StreamingAssets beside the application's
            // base directory, with Balance.DbFile as the file name.
            var db = System.IO.Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets", Balance.DbFile);
            // With no database file there are no names to read, so the atlas comes back empty
            // instead of the open failing.
            if (!System.IO.File.Exists(db)) return atlas;
            // The connection is read-only, and the using statement disposes it once the loop ends,
            // including when a query or sprite creation throws.
            using (var connection = new SQLite.SQLiteConnection(db, SQLite.SQLiteOpenFlags.ReadOnly))
                foreach (var name in connection.QueryScalars<string>("SELECT DISTINCT Value FROM UltimateData WHERE PropertyName = ?", "Name"))
                {
                    // Each sprite is a blank 1x1 texture whose rect covers the whole texture, with
                    // the pivot at its bottom-left corner (Vector2.zero).
                    var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
                    sprite.name = name;
                    atlas.Add(sprite);
                }
            return atlas;
        }

        /// <summary>
        /// The named pairs hand each component its references by field name. Objects are created
        /// under the boot scene's Managers transform so they outlive scene loads.
        /// </summary>
        static partial void AddBootPlatform(Transform managers)
        {
            var auth = Obj("AuthenticationManager", managers);
            // PlayerDataManager sits on the authentication object itself, while
            // CloudServicesManager gets its own object beside it.
            Add<AuthenticationManager>(auth, ("_playerData", Add<PlayerDataManager>(auth)),
                ("_cloud", Add<CloudServicesManager>(Obj("CloudServicesManager", managers))));
            // ConnectOnStart is switched on here. The sign-in button that AddPlatform builds is
            // the other path to Connect.
            Add<AuthenticationCaller>(auth, ("ConnectOnStart", true));

            var leaderBoard = Obj("LeaderBoardManager", managers);
            Add<LeaderBoardManager>(leaderBoard);
            // The high-score event is a runtime instance made here, not an asset, so only
            // components given this instance share it.
            Add<LeaderBoardListener>(leaderBoard, ("OnHightScoreChanged", ScriptableObject.CreateInstance<IntScriptableEvent>()));

            var notifications = Obj("LocalNotificationManager", managers);
            Add<LocalNotificationManager>(notifications);
            Add<LocalNotificationScheduler>(notifications);

            var analytics = Obj("AnalyticsService", managers);
            Add<AnalyticsService>(analytics);
            Add<AnalyticsListener>(analytics);

            Add<SettingsController>(Obj("SettingsController", managers));
            Add<FramesCounterManager>(Obj("FramesCounterManager", managers));
            Add<ResolutionManager>(Obj("ResolutionManager", managers));
            // ItemIcons runs once per AddBootPlatform call, so the balance database is read once
            // for the atlas and not on each sprite lookup.
            Add<SpriteManager>(Obj("SpriteManager", managers), ("_atlas", ItemIcons()));
        }

        /// <summary>
        /// GetComponentInChildren(true) also finds inactive objects. AddPlayer makes the same check
        /// for GameUIManager and GameCanvasUIController, so whichever builder runs first creates
        /// them and the other reuses them, leaving one of each.
        /// </summary>
        static partial void AddPlatform(Transform root)
        {
            // The pause and settings panels are children of the game's UI manager, which shows one child at a time.
            var uiManager = root.GetComponentInChildren<GameUIManager>(true) ?? Add<GameUIManager>(Obj("GameUI", root));
            if (uiManager.GetComponentInChildren<GameCanvasUIController>(true) == null)
                Add<GameCanvasUIController>(Obj("GameCanvas", uiManager.transform));
            var ui = uiManager.transform;

            // The pause panel is created with the false flag, as the settings and game over panels
            // are. The pause button later makes it the UI manager's active panel.
            var pause = Add<PauseUIController>(Obj("PausePanel", ui, false));
            // The leaderboard controller shares the pause panel's object, so the LeaderBoardButton
            // opens it from that panel.
            var leaderBoard = Add<LeaderBoardUIController>(pause.gameObject);
            Button("ResumeButton", pause.transform, pause.Play);
            Button("SettingsButton", pause.transform, pause.OpenSettings);
            Button("ExitButton", pause.transform, pause.Exit);
            Button("LeaderBoardButton", pause.transform, leaderBoard.Open);

            var settingsPanel = Obj("SettingsPanel", ui, false);
            var sound = Obj("SoundToggle", settingsPanel.transform).AddComponent<Toggle>();
            var sensitivity = Slider("SensitivitySlider", settingsPanel.transform);
            var graphics = Slider("GraphicsSlider", settingsPanel.transform);
            // The slider's range runs from 0 up to the last quality index. For example, six
            // quality names give 0 to 5, and wholeNumbers keeps the slider on whole indices.
            graphics.maxValue = QualitySettings.names.Length - 1;
            graphics.wholeNumbers = true;
            // The auto-resolution toggle is not among the controller's named fields. It reaches
            // the controller only through its listener below.
            var autoResolution = Obj("AutoResolutionToggle", settingsPanel.transform).AddComponent<Toggle>();
            var settings = Add<SettingsUIController>(settingsPanel,
                ("soundToggle", sound), ("sensitivitySlider", sensitivity), ("graphicsQualitySlider", graphics));
            // Each listener ignores the new value and passes the control itself, so the controller
            // reads the state from the control.
            sound.onValueChanged.AddListener(_ => settings.SetSound(sound));
            sensitivity.onValueChanged.AddListener(_ => settings.SetSensitivity(sensitivity));
            graphics.onValueChanged.AddListener(_ => settings.SetGraphicLevel(graphics));
            autoResolution.onValueChanged.AddListener(_ => settings.SetAutOResolution(autoResolution));
            Button("DefaultsButton", settingsPanel.transform, settings.SetDefaults);
            Button("BackButton", settingsPanel.transform, settings.Play);

            // Always on screen: the pause button, the sign-in button while signed out, and the player's icon.
            var hud = Obj("PlatformHud", root).transform;
            // The lambda captures uiManager and pause, so the button switches to the pause panel
            // without any lookup at click time.
            Button("PauseButton", hud, () => uiManager.SetActivePanel(pause.gameObject));
            var signIn = Obj("SignIn", hud);
            // GoogleServicesManager.Instance is read on each click, not when the button is built,
            // so the manager only has to exist by the time of the click.
            var signInButton = Button("SignInButton", signIn.transform, () => GoogleServicesManager.Instance.Connect());
            // InverseResult flips the connect result before it reaches OnConnectResult. A
            // successful connect (true) then arrives at SetActive as false and hides the button.
            var callback = Add<AuthenticationCallback>(signIn, ("InverseResult", true));
            // Both events get fresh instances here, so OnConnectResult exists before the listener
            // below is added to it.
            callback.OnConnect = new UnityEngine.Events.UnityEvent();
            callback.OnConnectResult = new BoolUnityEvent();
            callback.OnConnectResult.AddListener(signInButton.gameObject.SetActive);
            var playerIcon = Obj("PlayerIcon", hud);
            var icon = Obj("Icon", playerIcon.transform).AddComponent<Image>();
            // An enabled Image with no sprite draws a plain rectangle, so the icon starts
            // disabled. PlayerIconUIController holds it as _playerImage.
            icon.enabled = false;
            Add<PlayerIconUIController>(playerIcon, ("_playerImage", icon));
        }

        /// <summary>The dialogs that GameDialog.CreateInstance loads additively.</summary>
        static void ErrorScene()
        {
            // The dialogs stand beside the GameDialog object: the shop hides that object, and they must still show.
            var canvas = Obj("DialogCanvas");
            // The GameDialog object and both dialogs are siblings under DialogCanvas, not parent
            // and child.
            var dialog = Obj("GameDialog", canvas.transform);
            Add<GameDialog>(dialog, ("_smallDialog", Dialog("SmallDialog", canvas.transform)),
                ("_largeDialog", Dialog("LargeDialog", canvas.transform)));
        }

        /// <summary>
        /// One dialog is built as a root with a Panel child that holds the title, the message, and
        /// two buttons. Each button's label is a child of the button, with "Ok" and "Close" as the
        /// starting texts.
        /// </summary>
        static GameDialogUIConroller Dialog(string name, Transform parent)
        {
            var go = Obj(name, parent);
            var panel = Obj("Panel", go.transform);
            var action = Button("ActionButton", panel.transform);
            var close = Button("CloseButton", panel.transform);
            return Add<GameDialogUIConroller>(go, ("Panel", panel),
                ("_titleText", Label("Title", panel.transform)), ("_messageText", Label("Message", panel.transform)),
                ("ActionButton", action), ("ActionText", Label("Text", action.transform, "Ok")),
                ("CloseButton", close), ("CloseText", Label("Text", close.transform, "Close")));
        }
    }
}
