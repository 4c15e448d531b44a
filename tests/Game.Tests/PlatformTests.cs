/*
 * Tests of the services around the game: sign-in, cloud save, leaderboard, notifications,
 * analytics, the settings file, pause, dialogs and auto resolution. The constructor subscribes to
 * Debug.OnLog and Dispose unsubscribes. xUnit makes a new instance for each test, so _log holds
 * only the lines logged during that test. Settings reads settings.xml from the run's data folder.
 * Tests that add handlers to static events remove them in finally, so the handlers do not outlive
 * the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.Character;
using Game.Cutscene.Cutscene.Custom;
using Game.UI;
using Patterns;
using Patterns.Bundles_Downloader;
using Patterns.Portable.Singletons;
using Patterns.SaveSystems;
using SA.Android.App;
using Services.GooglePlayService;
using Systems.AdvancedFramesCounter;
using Systems.SceneLoader;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class PlatformTests : IDisposable
    {
        /// <summary>
        /// Filled by Record with every logged text, whatever its LogType.
        /// </summary>
        readonly List<string> _log = new List<string>();

        public PlatformTests() => Debug.OnLog += Record;
        public void Dispose() => Debug.OnLog -= Record;
        void Record(string text, LogType type) => _log.Add(text);

        /// <summary>GameScene; opened: with the opening cutscene already seen, so the player and the HUD are there.</summary>
        static GameRun InGame(bool opened = false)
        {
            var run = new GameRun();
            run.ToMenu();
            if (opened) NewGameCutscene.IsDone = true;
            run.Do("call SceneLoader SceneLoader LoadSceneAsync GameScene Single", "seconds 2");
            return run;
        }

        /// <summary>
        /// DataDir is the folder GameRun passes to the game as GAME_DATA_DIR, so this is the file
        /// the game wrote.
        /// </summary>
        static string Settings(GameRun run) => File.ReadAllText(Path.Combine(run.DataDir, "settings.xml"));

        [Fact]
        public void SignIn_IsRefused_TheGameGoesOnSignedOutWithTheButtonAndNoIcon()
        {
            using var run = InGame();
            // The sign-in is refused, and two frames let its callback run.
            run.Do("click SignInButton", "frames 2");
            // AuthenticationCallback (inverse) keeps the sign-in button shown while signed out.
            Assert.Contains("SignInButton", run.Do("dump SignIn"));
            // The Image is looked up with inactive children included, and it stays disabled while
            // signed out.
            Assert.False(GameObject.Find("PlayerIcon").GetComponentInChildren<Image>(true).enabled);
        }

        [Fact]
        public void CloudSave_WithoutSignInHoldsNoSnapshotAndLoadsNothing()
        {
            using var run = new GameRun();
            run.ToMenu();
            var cloud = AutoMonoSingleton<CloudServicesManager>.Instance;
            // AuthenticationManager holds the same singleton instance that the test drives.
            Assert.Same(AuthenticationManager.Instance._cloud, cloud);
            bool called = false;
            // Signed out, SaveData keeps nothing and LoadData never calls back; the load logs the
            // disconnected line checked below.
            cloud.SaveData(PlayerNameManager.NAME_KEY, "Robinson");
            cloud.LoadData(PlayerNameManager.NAME_KEY, s => called = true);
            Assert.False(cloud.HasData(PlayerNameManager.NAME_KEY));
            Assert.False(called);
            Assert.False(cloud.IsActive);
            Assert.Contains("[CloudServicesManager] -> Disconnected! Cant Load Key: PLAYER_NAME", _log);
        }

        [Fact]
        public void CloudSave_ARejectedNameKeepsTheLocalOneWhenTheCloudHasNoSnapshot()
        {
            using var run = InGame(opened: true);
            // The first name is accepted and stored; the second, with a space and a '!', is
            // refused.
            run.Do("call NameInput InputField set_text Robinson", "click NameOkButton",
                "call NameInput InputField set_text \"no spaces!\"", "click NameOkButton");
            // The '\r' is removed so the compare does not depend on the line ending of the output.
            Assert.Equal("WRONG INPUT\n", run.Do("call NameInput InputField get_text").Replace("\r", ""));
            Assert.Equal("Robinson", PlayerPrefs.GetString(PlayerNameManager.NAME_KEY));
        }

        /// <summary>
        /// A leaderboard behaviour that only records each submit as "name score tag".
        /// </summary>
        class RecordingLeaderBoard : AbstractLeaderBoardBehaviour
        {
            public readonly List<string> Submitted = new List<string>();
            public RecordingLeaderBoard(LeaderBoardManager entity) : base(entity) { }
            public override void Initialize() { }
            public override void Display() { }
            public override void Submit(string name, long score, string tag) => Submitted.Add(name + " " + score + " " + tag);
        }

        [Fact]
        public void LeaderBoard_OpensTheServicelessBehaviourAndSubmitsOnTheHighScoreEvent()
        {
            using var run = InGame();
            // Opening the leaderboard from the pause panel creates the serviceless behaviour,
            // which logs the line checked below.
            run.Do("click PauseButton", "click PausePanel/LeaderBoardButton");
            Assert.Contains("DummyLeaderBoardBehaviour Created", _log);
            Assert.Equal("DummyLeaderBoardBehaviour", LeaderBoardManager.Instance.Behaviour.GetType().Name);

            var recording = new RecordingLeaderBoard(LeaderBoardManager.Instance);
            LeaderBoardManager.Instance.Behaviour = recording;
            // Executing the high-score event with 120 submits through whatever Behaviour the
            // manager holds, with the board id and tag.
            Object.FindObjectOfType<LeaderBoardListener>().OnHightScoreChanged.Execute(120);
            Assert.Equal(new[] { "YOUR_LEADERBOARD_ID 120 leaderboard_high_score" }, recording.Submitted);
        }

        [Fact]
        public void Notifications_EachStartReschedulesTheDailyReminderADayAhead()
        {
            using var run = new GameRun();
            // The hash is taken in the same process that scheduled the reminder, so it matches
            // that reminder's Identifier.
            int id = "daily_launch_notification".GetHashCode();
            var first = AN_NotificationManager.Scheduled.Single(r => r.Identifier == id);
            Assert.Equal("AndroidNotificationBehaviour", LocalNotificationManager.Behaviour.GetType().Name);
            // 86400 s is one day.
            Assert.Equal(TimeSpan.FromSeconds(86400), first.Trigger.Delay);
            Assert.Equal("Your high score beated!", first.Content.ContentTitle);

            run.Restart();
            // Single after Restart shows the reminder was replaced, not added to.
            var second = AN_NotificationManager.Scheduled.Single(r => r.Identifier == id);
            Assert.NotSame(first, second);
        }

        [Fact]
        public void Analytics_StartsTheSessionAndRecordsServerAndSceneEvents()
        {
            // The event list outlives a run, so only the events after this count are checked.
            int before = DevToDev.Analytics.Events.Count;
            using var run = InGame();
            var events = DevToDev.Analytics.Events.Skip(before).Select(e => e.ToString()).ToList();
            Assert.True(DevToDev.Analytics.IsSessionActive);
            Assert.Contains("StartSession {}", events);
            Assert.Contains("Server {Balance=" + BalanceLoader.BALANCE_VERSION + "}", events);
            Assert.Contains("Server {Bundles=1}", events);
            Assert.Contains("Scene {Load=MenuScene}", events);
            Assert.Contains("Scene {Load=GameScene}", events);
        }

        [Fact]
        public void Settings_TheControlsChangeTheValuesRaiseSensitivityAndWriteTheFile()
        {
            using var run = InGame();
            var heard = new List<float>();
            Action<float> listen = heard.Add;
            SettingsController.OnSensitivityChange += listen;
            try
            {
                // Sensitivity 0.8, quality 4 and sound off are set; Back writes the file.
                run.Do("click PauseButton", "click PausePanel/SettingsButton", "call SensitivitySlider Slider set_value 0.8",
                    "call GraphicsSlider Slider set_value 4", "click SoundToggle", "click SettingsPanel/BackButton");
                Assert.Equal(0.8f, heard.Last());
                Assert.Equal(4, QualitySettings.GetQualityLevel());
                var saved = Settings(run);
                Assert.Contains("<Sensitivity>0.8</Sensitivity>", saved);
                Assert.Contains("<GraphicsQuality>4</GraphicsQuality>", saved);
                Assert.Contains("<Sound>false</Sound>", saved);

                // Defaults gives sensitivity 0.5, quality 2 and sound on, and writes them too.
                run.Do("click PauseButton", "click PausePanel/SettingsButton", "click DefaultsButton");
                Assert.Equal(0.5f, heard.Last());
                Assert.Contains("<GraphicsQuality>2</GraphicsQuality>", Settings(run));
                Assert.Contains("<Sound>true</Sound>", Settings(run));
            }
            finally { SettingsController.OnSensitivityChange -= listen; }
        }

        [Fact]
        public void Settings_AFirstRunPicksThePresetByDeviceAndSavesIt()
        {
            using var run = new GameRun();
            // With no file, the first start writes the preset for a device not named in
            // lowDevicies: quality 2, autosave every 60.
            Assert.Contains("<GraphicsQuality>2</GraphicsQuality>", Settings(run));
            Assert.Contains("<AutosavePeriod>60</AutosavePeriod>", Settings(run));

            // The file is loaded on the next start, not picked again.
            File.WriteAllText(Path.Combine(run.DataDir, "settings.xml"), Settings(run).Replace("<AutosavePeriod>60", "<AutosavePeriod>90"));
            run.Restart();
            Assert.Equal(90, SettingsController.Instance.SettingsCurrent.AutosavePeriod);

            File.Delete(Path.Combine(run.DataDir, "settings.xml"));
            // With the file gone and this device named as low, rerunning Start writes the low
            // preset: quality 0, autosave every 120.
            SettingsController.Instance.lowDevicies = new[] { SystemInfo.deviceName };
            run.Do("call SettingsController SettingsController Start");
            Assert.Contains("<GraphicsQuality>0</GraphicsQuality>", Settings(run));
            Assert.Contains("<AutosavePeriod>120</AutosavePeriod>", Settings(run));
        }

        [Fact]
        public void Settings_APartlyWrittenFileIsReplacedByThePresetOnTheNextStart()
        {
            using var run = new GameRun();
            // The first 60 characters alone are not a whole settings file, and the next start
            // writes the preset again.
            File.WriteAllText(Path.Combine(run.DataDir, "settings.xml"), Settings(run).Substring(0, 60));
            run.Restart();
            Assert.Contains("<AutosavePeriod>60</AutosavePeriod>", Settings(run));
        }

        [Fact]
        public void Pause_ExitSavesTheSlotAndReturnsToTheMenuSettingsAndPlaySwitchPanels()
        {
            using var run = InGame();
            var ui = GameUIManager.Instance;
            run.Do("click PauseButton", "click PausePanel/SettingsButton");
            // Opening settings hides the pause panel.
            Assert.True(ui.GetController<SettingsUIController>().IsActive());
            Assert.False(ui.GetController<PauseUIController>().IsActive());

            run.Do("click PauseButton", "click PausePanel/ResumeButton");
            Assert.True(ui.GetController<GameCanvasUIController>().IsActive());
            Assert.False(ui.GetController<PauseUIController>().IsActive());

            var saved = new List<int>();
            Action<int> save = saved.Add;
            SaveController.OnSave += save;
            // Exit raises OnSave once, for slot 1, and after 2 s the menu is loaded in place of
            // GameScene.
            try { run.Do("click PauseButton", "click PausePanel/ExitButton", "seconds 2"); }
            finally { SaveController.OnSave -= save; }
            Assert.Equal(new[] { 1 }, saved);
            Assert.True(GameRun.Loaded("MenuScene"));
            Assert.False(GameRun.Loaded("GameScene"));
        }

        [Fact]
        public void Dialogs_LoadAdditivelyFillEachErrorTypeAndCallTheirButtonsActions()
        {
            using var run = InGame();
            bool created = false;
            // The second request comes before any frame; its callback would throw if it ran, so
            // the test shows only the first is kept.
            GameDialog.CreateInstance(SceneLoader.Instance, () => created = true);
            GameDialog.CreateInstance(SceneLoader.Instance, () => throw new Exception("a second load"));
            run.Do("frames 5");
            Assert.True(created);
            // ErrorScene loads additively, next to GameScene.
            Assert.True(GameRun.Loaded("ErrorScene") && GameRun.Loaded("GameScene"));

            var dialogs = GameDialog.Instance;
            var dialog = dialogs.GetDialog(GameDialog.Size.Small);
            Assert.False(dialog.IsActive());
            // Each error type fills the title from its enum name with InsertSymbol(' ') applied.
            foreach (GameDialog.ErrorType error in Enum.GetValues(typeof(GameDialog.ErrorType)))
            {
                dialog.SetActive(true);
                dialog.SetError(dialogs.GetTitle(error), dialogs.GetMessage(error));
                Assert.Contains("Title \"" + error.ToString().InsertSymbol(' ') + "\"", run.Do("dump SmallDialog"));
                // NotEnoughtCrystalls is the only type with no message.
                Assert.Equal(error == GameDialog.ErrorType.NotEnoughtCrystalls, dialogs.GetMessage(error) == null);
            }
            dialog.SetError(dialogs.GetTitle(GameDialog.ErrorType.NotEnoughtMoney), dialogs.GetMessage(GameDialog.ErrorType.NotEnoughtMoney));
            Assert.Contains("Message \"Not enough money!\"", run.Do("dump SmallDialog"));

            int acted = 0, cancelled = 0;
            // The action button runs the first action and the close button the second, once each.
            dialog.SetActions(() => acted++, () => cancelled++);
            run.Do("click SmallDialog/Panel/ActionButton", "click SmallDialog/Panel/CloseButton");
            Assert.Equal((1, 1), (acted, cancelled));
            // With no actions given, the close button still hides the dialog.
            dialog.SetActions();
            run.Do("click SmallDialog/Panel/CloseButton");
            Assert.False(dialog.IsActive());
        }

        [Fact]
        public void Resolution_AutoModeLowersTheWidthBelow33FpsAndRaisesItAbove59()
        {
            using var run = InGame();
            int readings = 0;
            Action<int> count = fps => readings++;
            // A counter that reports its reading every 3 s.
            var counter = AutoMonoSingleton<FramesCounterManager>.Instance.GetCouner(3f);
            counter.OnChange += count;
            try
            {
                run.Do("seconds 4");
                // With auto mode off, four seconds of readings leave the width at 1920.
                Assert.Equal(1920, Screen.width);

                run.Do("click PauseButton", "click PausePanel/SettingsButton", "click AutoResolutionToggle");
                Assert.True(ResolutionManager.IsAutoEnabled);
                readings = 0;
                while (readings == 0) run.Do("frames 1");
                Assert.Equal(30, counter.LastFps);
                // At 30 fps, below 33, the width drops from 1920 to 1728, which is 1920 × 0.9.
                Assert.Equal(1728, Screen.width);

                // 45 fps lies between 33 and 59, so the width stays.
                run.Do("call ResolutionManager ResolutionManager OnMeasureFps 45");
                Assert.Equal(1728, Screen.width);
                run.Do("call ResolutionManager ResolutionManager OnMeasureFps 60");
                // At 60 fps, above 59, the width rises to 1900, which is 1728 × 1.1 without its
                // fraction.
                Assert.Equal(1900, Screen.width);

                // A slider given the width's bounds sets the width it is moved to.
                var slider = new GameObject("ResolutionSlider").AddComponent<Slider>();
                // The first call gives the slider the width's bounds; once its value is set, the
                // second call applies it.
                ResolutionManager.Instance.UpdateResolution(slider);
                slider.value = 1280;
                ResolutionManager.Instance.UpdateResolution(slider);
                Assert.Equal(1280, Screen.width);
            }
            finally
            {
                counter.OnChange -= count;
                // Auto mode and the screen size are static and outlive the run, so they are put
                // back for the next test.
                ResolutionManager.IsAutoEnabled = false;
                Screen.SetResolution(1920, 1080, true);
            }
        }
    }
}
