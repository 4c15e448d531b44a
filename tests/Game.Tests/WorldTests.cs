/*
 * Checks world systems on GameScene, reached through InGame: the map and boat trips, shipwreck
 * events, segment streaming, water tiles, fishing, the day cycle and weather. The route constants
 * are command lists separated by pipes. Each holds the map's touch axes for a counted number of
 * frames to pan onto one island, and TapIsland boards the boat, applies a route, taps the touch
 * pad and returns the info panel's dump. Trips are timed by the clock, so Wait sleeps real time
 * before stepping frames. Handlers on static events are removed in finally blocks.
 */
using System.Linq;
using Game.Cutscene.Cutscene.Custom;
using Game.GlobalMap;
using Game.GlobalMap.Path;
using Game.Player;
using Game.ShipWreck;
using Patterns.Portable.Cameras;
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;
using Patterns.SaveSystems;
using Systems.CustomLight;
using Systems.SoundSystem;
using UnityEngine;
using Weather.SimpleWeather;
using Xunit;

namespace Game.Tests
{
    public class WorldTests
    {
        /// <summary>
        /// Pans with X at -1 for 105 frames, then Y at -1 for 155 frames. Each axis is set back to
        /// 0 before the next, so the distance moved depends only on the frame counts.
        /// </summary>
        const string ToNorthIsland = "axis \"Map Screen Touch X\" -1|frames 105|axis \"Map Screen Touch X\" 0|axis \"Map Screen Touch Y\" -1|frames 155|axis \"Map Screen Touch Y\" 0";
        const string ToWestIsland = "axis \"Map Screen Touch X\" 1|frames 15|axis \"Map Screen Touch X\" 0|axis \"Map Screen Touch Y\" -1|frames 85|axis \"Map Screen Touch Y\" 0";
        /// <summary>
        /// Both axes are held together for 30 frames, so this pan is diagonal.
        /// </summary>
        const string ToIslet = "axis \"Map Screen Touch X\" -1.25|axis \"Map Screen Touch Y\" -0.25|frames 30|axis \"Map Screen Touch X\" 0|axis \"Map Screen Touch Y\" 0";

        /// <summary>Menu, then GameScene with the opening cutscene already seen, so the player spawns.</summary>
        static GameRun InGame(GameRun run = null)
        {
            // A run passed in, such as one just restarted, is reused; otherwise a new run starts.
            run = run ?? new GameRun();
            run.ToMenu();
            NewGameCutscene.IsDone = true;
            run.Do("call SceneLoader SceneLoader LoadSceneAsync GameScene Single", "seconds 2");
            return run;
        }

        /// <summary>Aboard the boat, the map open, panned onto an island and tapped: the info panel.</summary>
        static string TapIsland(GameRun run, string pan) =>
            run.Do(new[] { "call Boat BoatInteractable Use", "seconds 1" }.Concat(pan.Split('|')).Concat(new[] { "click TouchPad", "frames 2", "dump InfoPanel" }).ToArray());

        /// <summary>Trips run on the clock (TimeManager's DateTime.Now), not on frames: real seconds pass.</summary>
        static void Wait(GameRun run, int milliseconds)
        {
            // The sleep moves the wall clock on, and the two frames let the game act on the new
            // time.
            System.Threading.Thread.Sleep(milliseconds);
            run.Do("frames 2");
        }

        static PathManager Path => MapManager.Instance.PathManager;

        [Fact]
        public void Map_BoatOpensItTapShowsTheIslandPanAndZoomMoveTheCameraBackCloses()
        {
            using var run = InGame();
            var camera = Object.FindObjectOfType<MapInputModule>(); // null while the map camera is off
            Assert.Null(camera);

            var info = TapIsland(run, ToNorthIsland);
            Assert.Contains("Name \"North Island\"", info);
            Assert.Contains("Pvp \"Enabled\"", info);
            // The tap centres the look root on North Island at (1100, 0, 1600), with the camera
            // 1200 above it. Setting the scale slider to 0 brings the camera down to 200.
            Assert.Equal(new Vector3(1100, 0, 1600), GameObject.Find("MapLookRoot").transform.position);
            Assert.Equal(new Vector3(1100, 1200, 1600), GameObject.Find("MapCamera").transform.position);

            run.Do("call Scale Slider set_value 0", "frames 2");
            Assert.Equal(new Vector3(1100, 200, 1600), GameObject.Find("MapCamera").transform.position);

            var pointers = GlobalMapPointers.Instance.SpawnedPointers;
            // There is one pointer for each target in the tracking list, compared in order of
            // name.
            Assert.Equal(Host.Scenes.MapTrackingList.Modules.Select(m => m.Target).OrderBy(t => t.name), pointers.Keys.OrderBy(t => t.name));
            Assert.Contains(pointers.Keys, t => t.name == "NorthIsland");

            run.Do("click BackButton", "frames 2");
            Assert.False(GameObject.Find("MapCamera"));
            // Once the map is closed, its Panel no longer exists and dumping it throws
            // ArgumentException.
            Assert.Throws<System.ArgumentException>(() => run.Do("dump Panel"));
        }

        [Fact]
        public void BoatTrip_MovesTheBoatOverTimeDrainsEnergyAndFinishesAtTheIsland()
        {
            using var run = InGame();
            IslandData arrived = default;
            System.Action<IslandData> finished = d => arrived = d;
            PathManager.OnTravelFinished += finished;
            try
            {
                Assert.Contains("Name \"Islet\"", TapIsland(run, ToIslet));
                var energy = PlayerObject.Instance.Metrics.Energy.CurrentValue;
                run.Do("click SwimButton", "seconds 1");
                Assert.NotNull(Path.Data);
                // A trip to the islet lasts a few seconds, so one second after leaving the timer
                // reads 3 or 4 seconds.
                Assert.Matches("Text \"00:00:0[34]\"", run.Do("dump Timer"));
                Wait(run, 2000);
                // After two more seconds the boat is partway there, with x between 150 and 350.
                Assert.InRange(GameObject.Find("Boat").transform.position.x, 150, 350);
                // Travel drains more than one point of energy.
                Assert.True(PlayerObject.Instance.Metrics.Energy.CurrentValue < energy - 1);

                // About 5.5 seconds after leaving, the trip has finished and the path data is
                // cleared.
                Wait(run, 2500);
                Assert.Equal("Islet", arrived.DisplayName);
                Assert.Null(Path.Data);
                Assert.True(Vector3.Distance(PlayerObject.Instance.transform.position, new Vector3(420, 0, 123)) < 5);
            }
            finally { PathManager.OnTravelFinished -= finished; }
        }

        [Fact]
        public void BoatTrip_WithTooLittleEnergyIsRefused_TheDialogRefillsForTwoGoldAndTheAdGivesNothing()
        {
            using var run = InGame();
            var energy = PlayerObject.Instance.Metrics.Energy;
            TapIsland(run, ToIslet);
            // 5 energy is too little for the trip, so the refill dialog opens instead.
            energy.CurrentValue = 5;
            run.Do("click SwimButton", "seconds 2");
            Assert.Null(Path.Data);
            var dialog = run.Do("dump SmallDialog");
            Assert.Contains("Title \"REFILL ENERGY\"", dialog);
            Assert.Contains("Text \"2 Coins\"", dialog);
            Assert.Contains("Text \"ADS\"", dialog);

            // Without GOLD the refill is refused; the ad is asked for and the stand-in never rewards it.
            run.Do("click SmallDialog/Panel/ActionButton", "frames 2");
            // The third argument is a precision of one decimal place.
            Assert.Equal(5, energy.CurrentValue, 1);
            run.Do("click SwimButton", "frames 2", "click SmallDialog/Panel/CloseButton", "seconds 2");
            Assert.Equal(5, energy.CurrentValue, 1);
            // After the close button and two seconds, the dialog no longer exists, so dumping it
            // throws.
            Assert.Throws<System.ArgumentException>(() => run.Do("dump SmallDialog"));

            Systems.Wallet.Wallet.AddCurrency("GOLD", 3);
            run.Do("click SwimButton", "frames 2", "click SmallDialog/Panel/ActionButton", "frames 2");
            // The refill costs 2 of the 3 gold, leaving 1, and fills energy to its maximum.
            Assert.Equal(1, Systems.Wallet.Wallet.GetCurrency("GOLD"));
            Assert.Equal(energy.MaxValue, energy.CurrentValue);
            run.Do("click SwimButton", "seconds 1");
            Assert.Equal("Islet", Path.Data.Destination.DisplayName);
        }

        [Fact]
        public void BoatTrip_ToAnIslandWithoutIslandDataStartsAlike()
        {
            using var run = InGame();
            TapIsland(run, ToIslet);
            // Even with the island data emptied, tapping Swim still starts a trip.
            Path._info.IslandDatas = new IslandData[0];
            run.Do("click SwimButton", "seconds 1");
            Assert.NotNull(Path.Data);
        }

        [Fact]
        public void BoatTrip_UnderWayIsSavedAndResumesAfterANewStart()
        {
            using var run = InGame();
            // A trip of about ten seconds, so that it is still under way when a new start on a busy machine has finished.
            TapIsland(run, ToWestIsland);
            // Slot 1 is saved right after leaving. The PATH_MANAGER key holds the trip as XML that
            // includes the destination name.
            run.Do("click SwimButton", "seconds 1", "call SaveController SaveController SaveAll 1");
            Assert.Contains("<Name>WestIsland</Name>", DataBasePrefs.GetKey<string>("PATH_MANAGER"));
            // The end time is kept to check that the restored trip keeps its schedule rather than
            // starting over.
            var end = Path.Data.EndTime;

            run.Restart();
            // A slow frame after the load, as on a busy device: the boat goes on with the clock meanwhile, and carries the player.
            System.Action slow = () => System.Threading.Thread.Sleep(100);
            // The handler sleeps 100 ms when a load finishes, so the game sees a slow frame. It is
            // removed in finally.
            SaveController.OnLoadFinished += slow;
            try { InGame(run); }
            finally { SaveController.OnLoadFinished -= slow; }
            Assert.Equal("West Island", Path.Data.Destination.DisplayName);
            Assert.Equal(end, Path.Data.EndTime);
            Assert.Matches("Text \"00:00:[0-9]+\"", run.Do("dump Timer"));
            // The boat goes on along the path frame after frame with the player aboard, and the trip ends at the island.
            while (Path.Data != null && System.DateTime.Now < end.AddSeconds(5)) run.Do("frames 1");
            Assert.Null(Path.Data);
            // The saved trip key is deleted once the trip finishes.
            Assert.False(DataBasePrefs.HasKey("PATH_MANAGER"));
            // The boat must end within 2 and the player within 5 of the West Island landing at
            // (-49, 0, 940).
            Assert.True(Vector3.Distance(GameObject.Find("Boat").transform.position, new Vector3(-49, 0, 940)) < 2);
            Assert.True(Vector3.Distance(PlayerObject.Instance.transform.position, new Vector3(-49, 0, 940)) < 5);
        }

        [Fact]
        public void Wrecks_TheDueEventFillsAGeneratorWithDebrisWhoseLayoutIsSavedAndRestored()
        {
            using var run = InGame();
            var manager = Object.FindObjectOfType<WreckManager>();
            // The GAME_DELAYED_WRECK event is due at the first start. It fills a generator with
            // three debris and enables the generator's map info module, which the tracking list
            // contains.
            var wreck = manager.Active["GAME_DELAYED_WRECK"];
            Assert.Equal(3, wreck.spawned.Count);
            Assert.True(wreck.info.enabled);
            Assert.Contains(Host.Scenes.MapTrackingList.Modules, m => m == wreck.info);
            var layout = wreck.spawned.Select(d => d.transform.position).ToArray();
            var name = wreck.name;

            run.Do("call SaveController SaveController SaveAll 1");
            // The layout is saved under the generator's handler id followed by "WRECK".
            Assert.True(DataBasePrefs.HasKey(wreck.IdModule.HandlerId + "WRECK"));
            run.Restart();
            InGame(run);
            // The events pick their generator at random again; the one picked restores its saved layout (Load).
            wreck = Object.FindObjectsOfType<ShipWreckGenerator>().Single(g => g.name == name);
            // If the event picked another generator this time, Load is called on the saved one
            // directly and must return true.
            if (!Object.FindObjectOfType<WreckManager>().Active.ContainsValue(wreck)) Assert.True(wreck.Load());
            // Distinct removes duplicate positions but keeps their order, so the restored debris
            // must stand at the same positions in the same order.
            Assert.Equal(layout.Distinct(), wreck.spawned.Select(d => d.transform.position).Distinct());
        }

        [Fact]
        public void Wrecks_AnEventNotYetDueSpawnsNothing()
        {
            using var run = new GameRun();
            run.ToMenu();
            var later = Systems.TimeManager.TimeManager.CurrentDateTime.AddHours(2).Ticks.ToString();
            // The key of each wreck event is set, as ticks, to two hours ahead of the game's
            // current time, so none is due.
            foreach (var key in new[] { "GAME_DELAYED_WRECK", "FIRST_WRECK", "OFFLINE_DELAYED_WRECK" }) PlayerPrefs.SetString(key, later);
            NewGameCutscene.IsDone = true;
            run.Do("call SceneLoader SceneLoader LoadSceneAsync GameScene Single", "seconds 2");
            var manager = Object.FindObjectOfType<WreckManager>();
            Assert.Empty(manager.Active.Keys);
            // No generator in Awalible holds any debris.
            Assert.DoesNotContain(manager.Awalible, g => g.spawned.Count > 0);
        }

        [Fact]
        public void Streaming_LoadsTheSegmentsNearThePlayerAndUnloadsThoseLeftBehind()
        {
            using var run = InGame();
            // At the spawn, segments 0_0 and 1_0 are loaded and 10_15 is not.
            Assert.True(GameRun.Loaded("Segment_0_0"));
            Assert.True(GameRun.Loaded("Segment_1_0"));
            Assert.False(GameRun.Loaded("Segment_10_15"));

            PlayerObject.Instance.transform.position = new Vector3(1100, 0, 1600);
            run.Do("seconds 1");
            // A second after the player is moved to (1100, 0, 1600), segment 10_15 is loaded and
            // 0_0 is unloaded.
            Assert.True(GameRun.Loaded("Segment_10_15"));
            Assert.False(GameRun.Loaded("Segment_0_0"));
        }

        [Fact]
        public void Water_TheTileGridFollowsTheBoat()
        {
            using var run = InGame();
            var water = Object.FindObjectOfType<WaterManager>();
            var tiles = water.positionToSpawn.SelectMany(r => r).ToArray();
            // The grid has four tiles, each holding a water object and a ground object.
            Assert.Equal(4, tiles.Length);
            Assert.All(tiles, t => Assert.True(t.go.CompareTag("Water")));
            Assert.Contains(tiles, t => t.go.transform.position == new Vector3(0, 0, -100));

            GameObject.Find("Boat").transform.position = new Vector3(1000, 0, 1500);
            run.Do("frames 2");
            // Two frames after the boat moves to (1000, 0, 1500), a tile stands at that position
            // with its ground offset by (-100, -20, -100).
            Assert.Contains(tiles, t => t.go.transform.position == new Vector3(1000, 0, 1500));
            Assert.Contains(tiles, t => t.ground.transform.position == new Vector3(900, -20, 1400));
        }

        [Fact]
        public void Fishing_ARodCastOnTheWaterWaitsForABite_APullInTheWindowGivesOneFishACancelGivesNothing()
        {
            using var run = InGame();
            // Counts the fish by summing every inventory record named Fish.
            int Fish() => Inventory.ItemStorageManager.Instance.inventoryStorage.AllRecords.Where(r => r.Name == "Fish").Sum(r => r.Count);
            // The animals out of the way, so that none crosses the walk to the shore or the cast.
            Object.DestroyImmediate(GameObject.Find("Animals"));
            // The rod and its corks from the sack by the shore, equipped; a cast onto land (the cork falls through the
            // ground and its flight times out) ends fishing and leaves the rod ready; turned south and walked to the water's edge.
            run.Do("call WeaponSack DropInteractable Use", "frames 2", "click InventoryButton", "click InventorySlot#4", "click ContextButton",
                "frames 1", "click CloseButton", "click AttackButton", "seconds 12");
            // One end of fishing wears the rod by one.
            var rod = PlayerObject.Instance.Attack;
            // The cast onto land has already ended fishing once, so durability is one below the
            // weapon's base.
            Assert.Equal(rod.EquipedWeapon.Durability - 1, rod.EquipedWeaponDurability.Durability);
            Assert.Null(Object.FindObjectOfType<Game.Character.PlayerAttack.CorkBehaviour>());
            // Mouse X at 112.5 for five frames turns the player south; Vertical at 1 for eleven
            // seconds walks to the water.
            run.Do("axis \"Mouse X\" 112.5", "frames 5", "axis \"Mouse X\" 0", "axis Vertical 1", "seconds 11", "axis Vertical 0");
            run.Do("click AttackButton", "seconds 2");
            Assert.Contains("Title \"Wait for the bite.\"", run.Do("dump FishingScreen"));
            // A cork with z below -50 has landed out on the water.
            Assert.True(Object.FindObjectOfType<Game.Character.PlayerAttack.CorkBehaviour>().transform.position.z < -50);
            run.Do("click FishingScreen/CancelButton", "seconds 1");
            Assert.Equal(0, Fish());
            // Cancelling ends the second fishing: no fish, and durability two below the base.
            Assert.Equal(rod.EquipedWeapon.Durability - 2, rod.EquipedWeaponDurability.Durability);
            Assert.Null(Object.FindObjectOfType<Game.Character.PlayerAttack.CorkBehaviour>());

            run.Do("click AttackButton", "seconds 2");
            var pull = Host.Commands.Find("PullButton").GetComponent<UnityEngine.UI.Button>();
            // Waits up to 750 frames for the bite window, stopping as soon as the pull button
            // becomes interactable.
            for (int i = 0; i < 30 * 25 && !pull.interactable; i++) run.Do("frames 1");
            Assert.True(pull.interactable);
            // The pull panel's image stands at a random spot.
            Assert.NotEqual(Vector2.zero, ((RectTransform)Host.Commands.Find("PullPanel/Rotate").transform).anchoredPosition);
            run.Do("click PullButton", "frames 2");
            Assert.Equal(1, Fish());
            // The pull gives one fish and ends fishing.
            Assert.False(Fishing.FishingSystem.Instance.IsActive);
        }

        [Fact]
        public void DayAndWeather_TheCycleAdvancesRaisesDayAndNightSetsFogCloudsLightAndSound()
        {
            using var run = InGame();
            var cycle = DayCycleManager.Instance;
            // The day cycle starts between 72 and 73 percent.
            Assert.InRange(cycle.DayCycle.Percents, 0.72f, 0.73f);
            bool? isDay = null;
            System.Action<bool> listen = v => isDay = v;
            Host.Scenes.DayNightEvent.OnExecute += listen;
            try
            {
                // 45 seconds later the cycle has passed into night, and DayNightEvent reports
                // false.
                run.Do("seconds 45");
                Assert.False(isDay);
            }
            finally { Host.Scenes.DayNightEvent.OnExecute -= listen; }

            // Foggy weather is set, and ten seconds pass before fog, clouds and lights are
            // checked.
            run.Do("call DayCycle DayCycleManager set_CurrentWeather Foggy", "seconds 10");
            Assert.InRange(RenderSettings.fogDensity, 0.035f, 0.04f);
            Assert.True(Shader.GetGlobalFloat("TOD_CloudDensity") > 0);
            // The first of the four light X positions in the shader array is 15, and the rest are
            // 0.
            Assert.Equal(new[] { 15f, 0, 0, 0 }, Shader.GetGlobalFloatArray("custom_4LightPosX0"));
            Assert.True(Shader.IsKeywordEnabled("PG_VERTEXLIGHT_ON"));

            var ambient = GameObject.Find("Ambient").GetComponent<SoundStateMachine>();
            // At the spawn the ambient sound is Beach. Moving the player to (1000, 0, 1000)
            // switches it to Ocean.
            Assert.Equal(AmbientSoundType.Beach, ambient.CurrentType);
            Assert.Equal("BeachAmbient", ambient.ActiveAudioSource.clip.name);
            PlayerObject.Instance.transform.position = new Vector3(1000, 0, 1000);
            run.Do("frames 2");
            Assert.Equal(AmbientSoundType.Ocean, ambient.CurrentType);
        }
    }
}
