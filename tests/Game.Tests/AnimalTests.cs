/*
 * End-to-end animal tests, each driving a fresh GameRun into the game scene through Play and
 * acting on animals found by their scene names. A test moves the player, hits an animal through
 * its damage receiver, or feeds input through run.Do commands, then checks behaviour states,
 * health, inventory, herds and saved data. The tests on death and taming save to slot 1, call
 * Restart and Play again to check what survives a new start. Each run is disposed at the end of
 * its test by the using declaration.
 */
using System.Linq;
using Game.CombatSystem;
using Game.Cutscene.Cutscene.Custom;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Environment.SmartAI;
using Game.Environment.SmartAI.Modules;
using Game.Environment.SmartAI.Modules.TameInteraction;
using Game.Interaction;
using Game.Interaction.GameInteractables;
using Game.Inventory;
using Game.Player;
using Game.SmartAI;
using Game.SmartAI.Behaviour;
using Game.SmartAI.Behaviour.AnimalStates;
using Game.SmartAI.Behaviour.ScriptableStates.Combat;
using Game.Tips;
using Patterns.Portable.Singletons;
using Patterns.SaveSystems;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    using SmartAI = Game.Environment.SmartAI.SmartAI;
    using Module = Patterns.Modularity.ScriptableModularSystem.SmartAiBehaviourModule;

    public class AnimalTests
    {
        /// <summary>To GameScene with the opening cutscene done, so the player spawns beside the animals.</summary>
        static PlayerObject Play(GameRun run)
        {
            run.ToMenu();
            // IsDone is static and is set on every call, after ToMenu and before the load, so a
            // test that restarts gets the same start when it calls Play again.
            NewGameCutscene.IsDone = true;
            // Single mode replaces the menu scene, and two seconds of frames let the game scene
            // set up before PlayerObject.Instance is read.
            run.Do("call SceneLoader SceneLoader LoadSceneAsync GameScene Single", "seconds 2");
            return PlayerObject.Instance;
        }

        /// <summary>
        /// GameObject.Find sees only active objects, so an animal that is dead and deactivated
        /// can't be found this way; an unknown name fails with a NullReferenceException.
        /// </summary>
        static SmartAI Animal(string name) => GameObject.Find(name).GetComponent<SmartAI>();
        static Transform PlayerHand => PlayerObject.Instance.Input._attackController.transform;
        /// <summary>
        /// The player's attack controller is given as the source of the damage, so where the player
        /// stands relative to the animal goes with the hit; the blocking test places the player
        /// with Near first.
        /// </summary>
        static void Hit(SmartAI ai, float damage) => ai.DamageReciever.ProcessDamage(new AttackData { DamageScores = damage, Pierce = 100 }, PlayerHand);
        /// <summary>
        /// The point in front of the animal is flattened to y = 0; for an animal at (4, 0.5, 2)
        /// facing +z and a distance of 2, the player lands at (4, 0, 4).
        /// </summary>
        static void Near(SmartAI ai, float distance) =>
            PlayerObject.Instance.transform.position = Vector3.Scale(ai.transform.position + ai.transform.forward * distance, new Vector3(1, 0, 1));

        /// <summary>The state the behaviour runs, down to its innermost selection.</summary>
        static Module Leaf(SmartAI ai)
        {
            // Follows CurrentState down until a module has none and returns that module; a
            // behaviour with no active sub-state returns itself.
            Module state = ai.Behaviour;
            while (state.CurrentState != null) state = state.CurrentState;
            return state;
        }

        [Fact]
        public void Behaviour_PeacefulAnimalsIdleAndPatrol_EscapeWhenThePlayerComesNear()
        {
            using var run = new GameRun();
            Play(run);
            var rabbit = Animal("Rabbit");
            var start = rabbit.transform.position;
            // Six seconds give the rabbit time to leave its start point while still in its
            // peaceful parent state.
            run.Do("seconds 6");
            Assert.True(rabbit.Behaviour.CurrentState is PeaceBehaviourParent);
            Assert.NotEqual(start, rabbit.transform.position);

            Near(rabbit, 2);
            run.Do("seconds 1");
            Assert.IsType<EscapeBehaviourState>(Leaf(rabbit));
            // The distance is measured one second apart, so a growing gap shows the escape state
            // moves the rabbit away rather than only being selected.
            var before = Vector3.Distance(rabbit.transform.position, PlayerObject.Instance.transform.position);
            run.Do("seconds 1");
            Assert.True(Vector3.Distance(rabbit.transform.position, PlayerObject.Instance.transform.position) > before);
        }

        [Fact]
        public void Fight_TheWolfPursuesAndBitesThePlayer()
        {
            using var run = new GameRun();
            var player = Play(run);
            var wolf = Animal("Wolf");
            // The player starts six units in front, and eight seconds give the wolf time to close
            // in, pick the player as target and land a bite.
            Near(wolf, 6);
            var health = player.DamageReciever.Health.CurrentValue;
            run.Do("seconds 8");
            Assert.Equal(player.DamageReciever, wolf.Target.TargetObject.DamageReciever);
            Assert.True(player.DamageReciever.Health.CurrentValue < health);
        }

        [Fact]
        public void Death_DiesGivesExperienceAndItsDrop_LeavesTheHerd_RespawnTimeHonouredAfterANewStart()
        {
            using var run = new GameRun();
            Play(run);
            var rabbit = Animal("Rabbit");
            var herd = rabbit.GroupPart.Group;
            float experience = 0;
            // The handler is attached only around the killing hit, so only this kill's experience
            // is summed, here 10 for the rabbit; removing it keeps later tests free of it, since
            // the event is reached through the type.
            System.Action<float> listen = x => experience += x;
            Game.Environment.EnvironmentObject.OnAddExperience += listen;
            Hit(rabbit, 100);
            Game.Environment.EnvironmentObject.OnAddExperience -= listen;
            // Two frames let the death take effect before the state and the herd are checked.
            run.Do("frames 2");
            Assert.IsType<DieBehaviourState>(rabbit.Behaviour.CurrentState);
            Assert.Equal(10, experience);
            Assert.DoesNotContain(rabbit, herd.ActiveAIs);

            // The body on the island segment's ground (half a unit up), the player beside it within the use radius.
            rabbit.transform.position = Vector3.Scale(rabbit.transform.position, new Vector3(1, 0, 1)) + Vector3.up * 0.5f;
            PlayerObject.Instance.transform.position = rabbit.transform.position + rabbit.transform.right * 0.75f;
            // The drop is used through the same controller the player's use input goes through; a
            // second and a half covers the pickup, after which the meat is counted across all
            // records in case they are split, and the looted body is gone.
            ScreenUseController.Instance.Use(rabbit.GetComponent<DropInteractable>());
            run.Do("seconds 1.5");
            Assert.Equal(1, ItemStorageManager.Instance.inventoryStorage.AllRecords.Where(x => x.Name == "Meat").Sum(x => x.Count));
            Assert.False(rabbit.gameObject.activeInHierarchy);
            // The boar, alone in its herd, dies too, due back ten seconds later.
            var boar = Animal("Boar");
            // The respawn time is set before the hit so this death is due back after ten seconds,
            // and the expected time is taken from the wall clock, which is what carries across the
            // restart.
            boar.Balance.RespawnTime = 10;
            Hit(boar, 100);
            var due = System.DateTime.Now.AddSeconds(10);
            // Saving to slot 1 before Restart is what lets the dead rabbit and boar stay dead in
            // the new run.
            SaveController.Instance.SaveAll(1);

            run.Restart();
            Play(run);
            run.Do("frames 1");
            // Only the second rabbit is left in its herd after the restart, so the death of the
            // first was restored from the save.
            Assert.Equal("Rabbit (1)", GameObject.Find("RabbitHerd").GetComponent<SmartAIGroup>().ActiveAIs.Single().name);
            var boars = GameObject.Find("BoarHerd").GetComponent<SmartAIGroup>();
            // The boar's herd is still empty because its ten seconds have not passed yet.
            Assert.Empty(boars.ActiveAIs);
            // Once its respawn time has passed, the herd refills from the animal's prefab.
            System.Threading.Thread.Sleep(due - System.DateTime.Now);
            run.Do("frames 2");
            Assert.True(boars.ActiveAIs.Single().gameObject.activeInHierarchy);
        }

        [Fact]
        public void Tame_AWeakenedBoarOffersTame_TheFeedItAcceptsTamesIt_ItsBarsShow_ItIsSavedAndRestored()
        {
            using var run = new GameRun();
            Play(run);
            var boar = Animal("Boar");
            var tame = boar.Tame;
            // The tame option is inactive at full health; the hit of 60 and a second of play
            // weaken the boar enough to enable it and switch it into the tamable state.
            Assert.False(boar.GetComponent<TameInteractionState>().IsActive);
            Hit(boar, 60);
            run.Do("seconds 1");
            Assert.True(boar.GetComponent<TameInteractionState>().IsActive);
            Assert.IsType<TamableBehaviourState>(boar.Behaviour.CurrentState);

            boar.GetComponent<TameInteractionState>().Use();
            var transfer = Object.FindObjectOfType<Game.UI.ItemTransferUIController>();
            // The transfer window refuses meat and accepts animal feed, and only the accepted feed
            // leads to the taming checked below.
            Assert.False(transfer.Transfer("Meat"));
            Assert.True(transfer.Transfer("AnimalFeed"));
            run.Do("seconds 1");
            Assert.True(tame.IsTamed);
            // Taming leaves the animal at health 100, gives it its UI bars, moves it into the tame
            // manager's group and writes one TamedAnimalSaveData row.
            Assert.Equal(100, tame.Health.CurrentValue);
            Assert.NotNull(tame._tameUIController);
            Assert.Contains(boar, SingletonMono<SmartAITameManager>.Instance.GetComponent<SmartAIGroup>().ActiveAIs);
            Assert.Single(DataBaseManager.GameDataBase.Table<TamedAnimalSaveData>());
            // Hunger is set to 40 just before saving; the range 35 to 40 after the restart allows
            // for hunger drained while the new run plays in.
            tame.Hunger.CurrentValue = 40;
            SaveController.Instance.SaveAll(1);

            run.Restart();
            Play(run);
            var restored = Object.FindObjectsOfType<SmartAI>().Single(x => x.Tame && x.Tame.IsTamed);
            Assert.InRange(restored.Tame.Hunger.CurrentValue, 35, 40);
        }

        [Fact]
        public void Tame_HungerDrainsAndAtZeroCostsHealth_ALowBarRaisesTheTip_FeedRestoresBoth()
        {
            using var run = new GameRun();
            Play(run);
            var tame = Animal("Boar").Tame;
            // Tame is called directly, skipping the feeding in the UI; starting hunger at 1 lets
            // two seconds drain it to zero, after which health falls.
            tame.Tame();
            tame.Hunger.CurrentValue = 1;
            run.Do("seconds 2");
            Assert.Equal(0, tame.Hunger.CurrentValue);
            Assert.True(tame.Health.CurrentValue < 100);
            // The dump of TipPanel is expected to hold the hungry tip once the bar is empty.
            Assert.Contains("hungry", run.Do("dump TipPanel"));
            var feed = tame.GetComponent<FeedTameState>();
            Assert.True(feed.IsActive);
            // Using the feed option fills hunger back to 100 at once, with no frames run in
            // between.
            feed.Use();
            Assert.Equal(100, tame.Hunger.CurrentValue);
        }

        /// <summary>Beside the animal, the use stick held toward an option of its radial menu (up, right, down, left
        /// for the first to the fourth), then released: the menu as shown, and the option used.</summary>
        static string UseMenu(GameRun run, SmartAI ai, int x, int y)
        {
            // Half a unit in front of the animal keeps the player within reach of its menu.
            PlayerObject.Instance.transform.position = ai.transform.position + ai.transform.forward * 0.5f;
            // The menu is dumped while the stick is still held, so the returned text shows the
            // options as displayed before release. For example, (0, 1) picks the first option and
            // (-1, 0) the fourth.
            return run.Do("frames 1", $"axis \"Use X Axis\" {x}", $"axis \"Use Y Axis\" {y}", "frames 2", "dump SmartUseMenu",
                "axis \"Use X Axis\" 0", "axis \"Use Y Axis\" 0", "seconds 0.5");
        }

        [Fact]
        public void Orders_StayDefaultAggressiveAndDefaultAggression_SwitchTheTamedAnimal()
        {
            using var run = new GameRun();
            Play(run);
            var boar = Animal("Boar");
            boar.Tame.Tame();
            run.Do("seconds 1");
            // The four options are expected in the order up, right, down, left: Stay, Agressive,
            // Take, Ride, with the option text spelled as the game shows it.
            Assert.Matches("\"Order: Stay\"\\s+UseOptionText \"Order: Agressive\"\\s+UseOptionText \"Take\"\\s+UseOptionText \"Ride\"", UseMenu(run, boar, 0, 1));
            run.Do("seconds 0.5");
            Assert.IsType<StayBehaviourState>(boar.Behaviour.CurrentState);
            // After the Stay order, the first option reads Default, and choosing it takes the boar
            // out of the stay state.
            Assert.Contains("\"Order: Default\"", UseMenu(run, boar, 0, 1));
            run.Do("seconds 0.5");
            Assert.IsNotType<StayBehaviourState>(boar.Behaviour.CurrentState);

            // The right option toggles aggression: the first use sets it to 10, the second back to
            // 0.
            UseMenu(run, boar, 1, 0);
            Assert.Equal(10, boar.Target.Agression);
            UseMenu(run, boar, 1, 0);
            Assert.Equal(0, boar.Target.Agression);
        }

        [Fact]
        public void RideAndTake_TheStickDrivesTheMount_TakeMakesItAnItemWithItsHealth()
        {
            using var run = new GameRun();
            var player = Play(run);
            var boar = Animal("Boar");
            boar.Tame.Tame();
            run.Do("seconds 1");
            // Ordered to stay, it does not walk out of reach while the player mounts it, nor later while it is taken.
            UseMenu(run, boar, 0, 1);
            // The left option mounts the player, who becomes a child of the boar's Saddle object,
            // and the behaviour switches to riding.
            Assert.Contains("\"Ride\"", UseMenu(run, boar, -1, 0));
            Assert.Equal(boar.transform.Find("Saddle"), player.transform.parent);
            Assert.IsType<RidedBehaviour>(boar.Behaviour.CurrentState);
            var start = boar.transform.position;
            // One second of forward input must move the boar more than one unit, so the stick
            // drives the mount.
            run.Do("axis Vertical 1", "seconds 1", "axis Vertical 0");
            Assert.True(Vector3.Distance(start, boar.transform.position) > 1);
            // While mounted, the same left stick shows Unride, and using it unparents the player.
            Assert.Contains("\"Unride\"", run.Do("axis \"Use X Axis\" -1", "frames 2", "dump SmartUseMenu", "axis \"Use X Axis\" 0", "seconds 0.5"));
            Assert.Null(player.transform.parent);

            UseMenu(run, boar, 0, 1);
            boar.DamageReciever.Health.CurrentValue = 70;
            // The down option takes the boar into the inventory as a TamedBoar item whose
            // durability carries the 70 health set just before, and the animal is deactivated.
            Assert.Contains("\"Take\"", UseMenu(run, boar, 0, -1));
            Assert.Equal(70, ItemStorageManager.Instance.inventoryStorage.AllRecords.Single(x => x.Name == "TamedBoar").Durability);
            Assert.False(boar.gameObject.activeInHierarchy);
        }

        [Fact]
        public void Fight_UnderItsHealthShareTheWolfBlocks_AHitFromTheFrontThenCostsNoHealth()
        {
            using var run = new GameRun();
            Play(run);
            var wolf = Animal("Wolf");
            Near(wolf, 2);
            Hit(wolf, 10);
            // The first hit leaves 70 health. Health is then forced down to 16, under the share
            // that makes the wolf block, and one second lets it switch to blocking.
            Assert.Equal(70, wolf.DamageReciever.Health.CurrentValue);
            wolf.DamageReciever.Health.CurrentValue = 16;
            run.Do("seconds 1");
            Assert.IsType<BlockBehaviour>(Leaf(wolf));
            // The player is placed in front again because the wolf may have moved or turned during
            // that second; the hit from the front then leaves the 16 health unchanged.
            Near(wolf, 2);
            Hit(wolf, 10);
            Assert.Equal(16, wolf.DamageReciever.Health.CurrentValue);
        }

        [Fact]
        public void Herds_CollectTheirMembersAndALeader_RefillFromThePoolAfterTheRespawnTime_ResourcesSpawnerSpawnsItsPrefab()
        {
            using var run = new GameRun();
            Play(run);
            var herd = GameObject.Find("RabbitHerd").GetComponent<SmartAIGroup>();
            Assert.Equal(new[] { "Rabbit", "Rabbit (1)" }, herd.ActiveAIs.Select(x => x.name));
            // The first member is expected to be the herd's leader and the second to follow it as
            // a group part.
            Assert.Equal(herd.ActiveAIs[0].transform, herd.Leader);
            Assert.Equal(SmartAIGroupPart.SmartAiState.GroupPart, herd.ActiveAIs[1].GroupPart.GroupState);
            // The herd refills once the dead members' respawn time has passed (a second here).
            foreach (var rabbit in herd.ActiveAIs.ToArray()) { rabbit.Balance.RespawnTime = 1; Hit(rabbit, 100); }
            Assert.Empty(herd.ActiveAIs);
            // With at most one active member allowed, the refill below must produce exactly one
            // rabbit, and none before the time is up.
            herd.MaxActiveAIs = 1;
            run.Do("frames 2");
            Assert.Empty(herd.ActiveAIs);
            // Sleeping 1100 milliseconds leaves 100 milliseconds past the one-second respawn time
            // before the frames that refill the herd.
            System.Threading.Thread.Sleep(1100);
            run.Do("frames 2");
            var spawned = herd.ActiveAIs.Single();
            Assert.Equal(herd.transform, spawned.transform.parent);
            // The refilled rabbit hangs under the herd and starts with 30 health, not the zero of
            // the rabbits that were killed.
            Assert.Equal(30, spawned.DamageReciever.Health.CurrentValue);

            var instance = new ResourcesSpawner("TameCanvas", herd.transform, Vector3.up).Spawn();
            // The offset is added to the parent's world position, so an offset of Vector3.up puts
            // the instance one unit above the herd.
            Assert.Equal(herd.transform.position + Vector3.up, instance.transform.position);
        }
    }
}
