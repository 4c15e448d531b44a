/*
 * The tests drive the game through a GameRun, which takes scripted commands ("call", "click",
 * "axis", "seconds", "frames", "dump"), then check the player's movement, stats, level, name,
 * damage, attacks and game over by reading the objects, the saved keys and the UI text. Play marks
 * the opening cutscene as done and resets the input toggles before loading GameScene, so every
 * test starts from a spawned player in a known move state. Persistence checks call SaveAll, then
 * Restart and Play again on the same run, and compare what comes back. The helpers either build a
 * stand-alone damage target, put items straight into storage and equip them, or script the sack
 * pickup and equip through the inventory UI.
 */
using System.Linq;
using Game.Character;
using Game.Character.PersonEquip;
using Game.CombatSystem;
using Game.Cutscene.Cutscene.Custom;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.GameOver;
using Game.Inventory;
using Game.Player;
using Game.Statistic;
using Game.Tips;
using Patterns.Portable.Singletons;
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;
using Patterns.SaveSystems;
using Systems.Wallet;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The asserted numbers depend on the timings passed to Do, such as a second of stick or two
    /// frames after a click, so changing a wait can change the measured value.
    /// </summary>
    public class PlayerTests
    {
        /// <summary>To GameScene with the opening cutscene done (what its end writes), so PlayerSpawn spawns the player.</summary>
        static GameRun Play(out PlayerObject player, GameRun run = null)
        {
            // A passed-in run is reused after Restart, so a second Play reads what the first
            // session saved.
            run ??= new GameRun();
            run.ToMenu();
            NewGameCutscene.IsDone = true;
            // With IsRun set and the other toggles cleared, the first move step in the Move test
            // measures 5 units and a RunToggle click brings it to 2.
            InputData.IsRun = true; InputData.IsCrouch = InputData.IsBlock = InputData.IsAttack = InputData.IsJump = false;
            run.Do("call SceneLoader SceneLoader LoadSceneAsync GameScene Single", "seconds 2");
            // Instance is read only after the two seconds the load command waits.
            player = PlayerObject.Instance;
            return run;
        }

        /// <summary>
        /// Height is dropped so spawn and saved positions compare on the ground plane, where a
        /// saved y of 0.5 is checked as (3, 0, 4).
        /// </summary>
        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);
        /// <summary>
        /// The first double-quoted part of the dump is taken, so "HungerBar/Value \"60\"" gives
        /// "60"; a dump with no quote throws here.
        /// </summary>
        static string Text(GameRun run, string path) => run.Do("dump " + path).Split('"')[1];
        /// <summary>
        /// The stamina damage of 10 is what a blocked hit later takes, 100 down to 90.
        /// </summary>
        static AttackData Hit(float damage) => new AttackData { DamageScores = damage, Pierce = 100, StaminaDamage = 10 };

        /// <summary>
        /// The target stands on its own with a 1 by 2 by 1 box collider, so an attack aimed at its
        /// position can reach it; the tests read only its Health.
        /// </summary>
        static DamageReciever Target(Vector3 position)
        {
            var go = new GameObject("Target") { transform = { position = position } };
            go.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
            go.AddComponent<Game.Environment.EnvironmentObject>();
            var target = go.AddComponent<DamageReciever>();
            target.InitializeEditor();
            target.Armour = new ArmourModule(new ArmourData());
            return target;
        }

        /// <summary>The weapons' sack by the shore picked up, the weapon in inventory slot N equipped with its shells, then the commands.</summary>
        static string[] FromSack(int slot, params string[] then) => new[] { "call WeaponSack DropInteractable Use", "frames 2",
            "click InventoryButton", "click InventorySlot#" + slot, "click ContextButton", "frames 1", "click CloseButton" }.Concat(then).ToArray();

        /// <summary>
        /// The record is added with count 1 and then equipped through what FilteredRecord finds for
        /// that id.
        /// </summary>
        static void Equip(int id, string name)
        {
            ItemStorageManager.Instance.inventoryStorage.Add(new ItemRecord(id, name, 1));
            SingletonMono<EquipController>.Instance.Equip(ItemStorageManager.Instance.inventoryStorage.FilteredRecord(x => x.Id == id));
        }

        [Fact]
        public void Spawn_NewGameAsksForTheCutscene_ThenAtTheSpawnPointAndLaterAtTheSavedPosition()
        {
            using var run = new GameRun();
            run.ToMenu();
            run.Do("call SceneLoader SceneLoader LoadSceneAsync GameScene Single", "seconds 2");
            // Without IsDone set, the scene load asks for the cutscene scene instead of spawning
            // the player.
            Assert.True(GameRun.Loaded("NewGameCutscene"));
            run.Restart();
            Play(out _, run);
            Assert.Equal(Flat(PlayerSpawn.Instance.transform.position), Flat(PlayerObject.Instance.transform.position));
            Assert.True(DataBasePrefs.HasKey(SaveController.IsNewGameKey));
            // The saved y of 0.5 is not compared, since Flat removes it.
            PlayerObject.Instance.transform.position = new Vector3(3, 0.5f, 4);
            SaveController.Instance.SaveAll(1);
            run.Restart();
            Play(out _, run);
            Assert.Equal(new Vector3(3, 0, 4), Flat(PlayerObject.Instance.transform.position));
        }

        [Fact]
        public void Facing_SavedComesBackAfterANewStart()
        {
            using var run = Play(out var player);
            // Only the target rotation is set; the two frames give the controller time to turn the
            // body before the save.
            player.Input._controller._targetManager._targetRotation.y = 32;
            run.Do("frames 2");
            SaveController.Instance.SaveAll(1);
            run.Restart();
            Play(out player, run);
            // Precision 1 compares both sides rounded to one decimal.
            Assert.Equal(32, player.transform.eulerAngles.y, 1);
        }

        [Fact]
        public void Move_StickWalksRunsAndCrouches_JumpLifts_LookTurnsBySensitivity()
        {
            using var run = Play(out var player);
            // Each step optionally clicks a toggle, then holds the stick at half forward for one
            // second and returns the straight-line distance covered.
            float Step(string toggle)
            {
                if (toggle != null) run.Do("click " + toggle);
                var from = player.transform.position;
                run.Do("axis Vertical 0.5", "seconds 1", "axis Vertical 0");
                return Vector3.Distance(from, player.transform.position);
            }
            // Precision 0 rounds both sides to whole units, so the 1.2 crouch check accepts any
            // distance that rounds to 1.
            Assert.Equal(5f, Step(null), 0);
            Assert.Equal(2f, Step("RunToggle"), 0);
            Assert.Equal(1.2f, Step("CrouchToggle"), 0);
            Assert.Equal(MoveState.Crouch, player.Input._controller.State);
            // Crouching sets the receiver's Invisibility to 1.
            Assert.Equal(1, player.DamageReciever.Invisibility);
            var ground = player.transform.position.y;
            // Crouch is clicked off before the jump; five frames in, the player must be more than
            // 0.3 above the ground height taken before.
            run.Do("click CrouchToggle", "click JumpButton", "frames 5");
            Assert.True(player.transform.position.y > ground + 0.3f);
            // Two more seconds bring the player back to the same ground height within two
            // decimals.
            run.Do("seconds 2");
            Assert.Equal(ground, player.transform.position.y, 2);
            run.Do("call SettingsController SettingsController SetSensitivity 1.9", "axis \"Mouse X\" 1", "seconds 1", "axis \"Mouse X\" 0");
            // One second of Mouse X at sensitivity 1.9 must give a target yaw of 32 degrees.
            Assert.Equal(16 * 2f, player.Input._controller._targetManager._targetRotation.y, 1);

            // Back to the menu and into the game again: a new player, and the look module of the one before is released with it.
            run.Do("click PauseButton", "click PausePanel/ExitButton", "seconds 3", "call SceneLoader SceneLoader LoadSceneAsync GameScene Single", "seconds 2");
            // The private static OnSensitivityChange delegate is read by reflection; after the
            // second load exactly one of its listeners may belong to a LookInputModule, while
            // listeners of other types are not counted.
            var listeners = ((System.Delegate)typeof(SettingsController).GetField("OnSensitivityChange",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).GetInvocationList();
            Assert.Single(listeners, l => l.Target is LookInputModule);
        }

        [Fact]
        public void Stats_TickEachSecond_AreSavedAndRestored_OfflineTimeAddsEnergy()
        {
            using var run = Play(out var player);
            var start = player.Metrics.Hunger.CurrentValue;
            run.Do("seconds 3");
            // At 0.8333 a second, three seconds take about 2.5 hunger, compared to one decimal.
            Assert.Equal(start - 3 * 0.8333f, player.Metrics.Hunger.CurrentValue, 1);
            Assert.Equal("60", Text(run, "HungerBar/Value"));
            SaveController.Instance.SaveAll(1);
            // The saved PLAYER_Eat value must equal the live hunger at the moment of SaveAll.
            var hunger = DataBasePrefs.GetKey<float>("PLAYER_Eat");
            Assert.Equal(player.Metrics.Hunger.CurrentValue, hunger);
            // Energy 50 stamped 1000 seconds ago must load as 53, so that offline span adds about
            // 3 energy.
            DataBasePrefs.WriteKey("PLAYER_Energy", 50f);
            DataBasePrefs.WriteKey("PLAYER_EnergyTime", System.DateTime.Now.AddSeconds(-1000));
            run.Restart();
            Play(out player, run);
            // Hunger may have fallen by up to 3 below the saved value, since the load itself waits
            // seconds while stats tick.
            Assert.InRange(player.Metrics.Hunger.CurrentValue, hunger - 3, hunger);
            Assert.Equal(53, player.Metrics.Energy.CurrentValue, 0);
        }

        [Fact]
        public void Stats_HungerOrThirstAtZeroDrainHealthAndRaiseATip()
        {
            using var run = Play(out var player);
            // Thirst alone at zero raises the water tip within two seconds.
            player.Metrics.Thirst.CurrentValue = 0;
            run.Do("seconds 2");
            Assert.Contains(TipsManager.Instance._tips, t => t.Message == "I need some water");
            var health = player.Metrics.Health.CurrentValue;
            player.Metrics.Hunger.CurrentValue = 0;
            run.Do("seconds 1");
            // With both hunger and thirst at zero, one second costs 2 health.
            Assert.Equal(health - 2, player.Metrics.Health.CurrentValue, 1);
        }

        [Fact]
        public void Level_ExperienceRaisesTheLevelAlongTheCurve_ShowsTheGainAndIsSaved()
        {
            using var run = Play(out _);
            var levels = new System.Collections.Generic.List<float>();
            System.Action<float> up = levels.Add;
            PlayerLevelManager.OnLevelUp += up;
            // The three gains total 99 + 1 + 500 = 600 experience.
            foreach (var gain in new[] { 99f, 1f, 500f }) PlayerLevelManager.Instance.AddExperience(gain);
            PlayerLevelManager.OnLevelUp -= up;
            // Only two level-up events come, 2 and 4, and level 3 never gets its own event, so one
            // gain crosses two levels and reports the level it reaches.
            Assert.Equal(new[] { 2f, 4f }, levels);
            Assert.Equal(4, PlayerLevelManager.Instance.Level);
            Assert.Equal("+6000", Text(run, "LevelDelta"));
            Assert.Equal("4 LVL", Text(run, "LevelText"));
            // Each AddExperience call writes one statistic row, three in all.
            Assert.Equal(3, DataBaseManager.GameDataBase.Table<PlayerLevelStatistic.LevelStatisticData>().Count);
            // The three gains came in one frame: no span of time, so no rate.
            Assert.Equal(0, Singleton<GameStatisticManager>.Instance.PlayerLevel.AverageSessionExperience());
            SaveController.Instance.SaveAll(1);
            // The saved experience is the 600 total.
            Assert.Equal(600, DataBasePrefs.GetKey<float>(PlayerLevelManager.EXPERIENCE_KEY));
        }

        [Fact]
        public void Name_AcceptsUpToTwelveLettersAndDigits_ElseShowsWrongInput()
        {
            using var run = Play(out _);
            // Twelve letters and digits are accepted and stored in PlayerPrefs.
            run.Do("call NameInput InputField set_text Robinson1999", "click NameOkButton");
            Assert.Equal("Robinson1999", PlayerPrefs.GetString(PlayerNameManager.NAME_KEY));
            // Thirteen characters are refused and the field text is replaced by the error message.
            run.Do("call NameInput InputField set_text Robinson19999", "click NameOkButton");
            Assert.Equal("WRONG INPUT", GameObject.Find("NameInput").GetComponent<InputField>().text);
            run.Do("call NameInput InputField set_text Bad-name", "click NameOkButton");
            // A hyphen is refused too, and the stored name stays the last accepted one.
            Assert.Equal("Robinson1999", PlayerPrefs.GetString(PlayerNameManager.NAME_KEY));
        }

        [Fact]
        public void Damage_LowersHealthAndRaisesItsEvents_InvulAndBlockInFrontStopIt_ArmourTakesItsShare()
        {
            using var run = Play(out var player);
            var receiver = player.DamageReciever;
            var enemy = new GameObject("Enemy").transform;
            // The enemy stands 2 units straight ahead, inside the front that a block covers.
            enemy.position = player.transform.position + player.transform.forward * 2;
            int hits = 0, deaths = 0;
            // hits counts OnDamageRecived events and deaths counts OnDie events across all six
            // hits below.
            receiver.OnDamageRecived += (d, s) => hits++; receiver.OnDie += s => deaths++;
            receiver.ProcessDamage(Hit(100), enemy);
            Assert.Equal(500, player.Metrics.Health.CurrentValue);
            receiver.Invul.IsActive = true;
            // While Invul is active the hit raises no damage event, so hits stays 1.
            receiver.ProcessDamage(Hit(100), enemy);
            receiver.Invul.IsActive = false;
            Assert.Equal(1, hits);
            receiver.Block.IsActive = true;
            // A blocked hit from the front leaves health at 500 and takes only the 10 stamina
            // damage from the stamina.
            receiver.ProcessDamage(Hit(100), enemy);
            Assert.Equal(500, player.Metrics.Health.CurrentValue);
            Assert.Equal(90, player.StaminaModule.Stamina.Metric.CurrentValue);
            // Turned 45 degrees off forward, the enemy is outside the block, and the full 100
            // comes off.
            enemy.position = player.transform.position + Quaternion.Euler(0, 45, 0) * player.transform.forward * 2;
            receiver.ProcessDamage(Hit(100), enemy);
            Assert.Equal(400, player.Metrics.Health.CurrentValue);
            Equip(11009001, "HideArmour");
            receiver.ProcessDamage(new AttackData { DamageScores = 100, Pierce = 50 }, enemy);
            // One fifth of 100, less 10 % for the pierce over defence, plus 2 absorbed: 100 - 18 - 2.
            Assert.Equal(400 - 80, player.Metrics.Health.CurrentValue);
            receiver.ProcessDamage(Hit(1000), enemy);
            // Six hits give four damage events and one death; the invulnerable hit accounts for
            // one of the two missing events.
            Assert.Equal((4, 1), (hits, deaths));
        }

        [Fact]
        public void Attack_WithNoWeaponRunsEachFrameWithoutError_AStaminaDrawRefillsAfterASecond()
        {
            using var run = Play(out var player);
            var errors = 0;
            // Only LogType.Exception entries are counted; warnings and errors logged by the
            // empty-handed attack are ignored.
            System.Action<string, LogType> count = (m, t) => errors += t == LogType.Exception ? 1 : 0;
            Debug.OnLog += count;
            run.Do("click AttackButton", "seconds 1");
            Debug.OnLog -= count;
            Assert.Equal(0, errors);
            // With no weapon, the attack state machine has no current state.
            Assert.Null(player.Attack.AttacksManager.StateMachine.CurrentState);
            Equip(12009001, "Spear");
            run.Do("click AttackButton", "frames 3");
            // A spear attack takes 15 stamina, from 100 to 85, and the stamina bar is shown.
            Assert.Equal(85, player.StaminaModule.Stamina.Metric.CurrentValue);
            Assert.True(GameObject.Find("StaminaBar"));
            // Refill begins about a second after the draw: above 85 at 1.5 seconds, full after two
            // more.
            run.Do("seconds 1.5");
            Assert.True(player.StaminaModule.Stamina.Metric.CurrentValue > 85);
            run.Do("seconds 2");
            Assert.Equal(100, player.StaminaModule.Stamina.Metric.CurrentValue);
        }

        [Fact]
        public void Attack_MeleeHitsWhatIsInFront_AHoldOverASecondHitsHalfAgainHarder()
        {
            using var run = Play(out var player);
            Equip(12009001, "Spear");
            // The target stands 2 units ahead of the first-person camera, so the spear's hit lands
            // on it.
            var target = Target(player.Input._controller._firstPersonCamera.Camera.transform.position + player.transform.forward * 2);
            run.Do("click AttackButton", "seconds 1");
            Assert.Equal(30, target.Health.CurrentValue);
            // The dump of TargetInfo shows the hit target's health.
            Assert.Contains("TargetHealth", run.Do("dump TargetInfo")); // the hit target's health shows
            Assert.Equal(99, SingletonMono<EquipController>.Instance.equipStorage.AllRecords.Single().Durability);
            target.Health.CurrentValue = 50;
            // Pressing and holding for 1.6 seconds before release must take 30 from the reset 50
            // health.
            run.Do("call AttackButton SimpleButton OnPointerDown", "seconds 1.6", "call AttackButton SimpleButton OnPointerUp", "seconds 1");
            Assert.Equal(20, target.Health.CurrentValue);
        }

        [Fact]
        public void Attack_BowAndCrossbowShootAPooledShellThatCostsOneSupply()
        {
            using var run = Play(out var player);
            var equiped = SingletonMono<EquipController>.Instance.equipStorage;
            var target = Target(player.Input._controller._firstPersonCamera.Camera.transform.position + player.transform.forward * 10);
            // Slot 2 of the sack holds the bow; a one-second hold and release shoots, leaving nine
            // shells of 15009001 and taking 25 from the target.
            run.Do(FromSack(2, "call AttackButton SimpleButton OnPointerDown", "seconds 1", "call AttackButton SimpleButton OnPointerUp", "seconds 2"));
            Assert.Equal(9, equiped.FilteredRecord(x => x.Id == 15009001).Count);
            Assert.Equal(50 - 25, target.Health.CurrentValue);
            target.Health.CurrentValue = 50;
            // Slot 3 equips the crossbow, which shoots on a plain click, leaves nine of 15009002
            // and takes 40.
            run.Do("click InventoryButton", "click InventorySlot#3", "click ContextButton", "frames 1", "click CloseButton", "click AttackButton", "seconds 2");
            Assert.Equal(9, equiped.FilteredRecord(x => x.Id == 15009002).Count);
            Assert.Equal(50 - 40, target.Health.CurrentValue);
        }

        [Fact]
        public void Attack_TheTorchBurnsItsDurability_TheBucketFillsOnlyAtTheWater()
        {
            using var run = Play(out _);
            var equiped = SingletonMono<EquipController>.Instance.equipStorage;
            run.Do(FromSack(1, "click AttackButton", "seconds 2"));
            // Slot 1 is the torch; an attack and two seconds leave it at 59 durability.
            Assert.Equal(59, equiped.AllRecords.Single().Durability);
            // Slot 5 is the bucket, and its durability stands for the water it holds: set to 3, an
            // attack away from water keeps it at 3.
            run.Do("click InventoryButton", "click InventorySlot#5", "click ContextButton", "frames 1", "click CloseButton");
            equiped.AllRecords.Single().Durability = 3;
            run.Do("click AttackButton", "seconds 1");
            Assert.Equal(3, equiped.AllRecords.Single().Durability);
            // Turned south, walked into the water and looking down at it.
            run.Do("axis \"Mouse X\" 112.5", "frames 5", "axis \"Mouse X\" 0", "axis Vertical 1", "seconds 13", "axis Vertical 0",
                "axis \"Mouse Y\" -100", "frames 3", "axis \"Mouse Y\" 0", "click AttackButton", "seconds 1");
            // At the water the same attack fills the bucket to 10.
            Assert.Equal(10, equiped.AllRecords.Single().Durability);
        }

        [Fact]
        public void GameOver_AtZeroHealthShowsTheScreen_RespawnMovesItemsToACorpseAtTheSpawnPoint()
        {
            using var run = Play(out var player);
            ItemStorageManager.Instance.inventoryStorage.Add(new ItemRecord(12009001, "Spear", 1));
            // The player dies away from the spawn point, so the corpse position can be told apart
            // from the respawn position.
            player.transform.position = new Vector3(30, 0, 30);
            player.DamageReciever.ProcessDamage(Hit(1000), player.transform);
            Assert.True(GameObject.Find("GameOverPanel"));
            Assert.True(DataBasePrefs.HasKey(GameOverManager.GAME_OVER_KEY));
            // Death stops the stats tick.
            Assert.False(player.Metrics.IsStatsTick);
            run.Do("click RespawnButton", "frames 2");
            // Respawn returns the player to the spawn point at a quarter of full health, empties
            // the inventory and clears the game-over key.
            Assert.Equal(Flat(PlayerSpawn.Instance.transform.position), Flat(player.transform.position));
            Assert.Equal(0.25f, player.Metrics.Health.Percents, 2);
            Assert.Empty(ItemStorageManager.Instance.inventoryStorage.AllRecords);
            var corpse = GameObject.Find("PlayerCorpse");
            Assert.Equal(new Vector3(30, 0, 30), Flat(corpse.transform.position));
            Assert.Equal("Spear", corpse.GetComponent<Game.Interaction.GameInteractables.ChestModule>().Storage.AllRecords.Single().Name);
            Assert.False(DataBasePrefs.HasKey(GameOverManager.GAME_OVER_KEY));

            // Saved and started again: the corpse and its items are back where it lay.
            SaveController.Instance.SaveAll(1);
            run.Restart();
            Play(out _, run);
            corpse = GameObject.Find("PlayerCorpse");
            Assert.Equal(new Vector3(30, 0, 30), Flat(corpse.transform.position));
            Assert.Equal("Spear", corpse.GetComponent<Game.Interaction.GameInteractables.ChestModule>().Storage.AllRecords.Single().Name);
        }

        [Fact]
        public void GameOver_RespawnHereCosts90Soft_WithoutItOffersTheAd()
        {
            using var run = Play(out var player);
            player.DamageReciever.ProcessDamage(Hit(1000), player.transform);
            // With no SOFT currency, Respawn Here keeps the game-over panel open and opens a small
            // dialog instead.
            run.Do("click RespawnHereButton", "seconds 1");
            Assert.True(GameObject.Find("GameOverPanel"));
            Assert.True(GameObject.Find("SmallDialog"));
            Wallet.AddCurrency("SOFT", 100);
            run.Do("click RespawnHereButton", "frames 2");
            // 100 SOFT less the 90 cost leaves 10, so the wallet held none before the top-up.
            Assert.Equal(10, Wallet.GetCurrency("SOFT"));
            // Respawning in place brings the player back at half health and closes the panel.
            Assert.Equal(0.5f, player.Metrics.Health.Percents, 2);
            Assert.False(GameObject.Find("GameOverPanel"));
        }
    }
}
