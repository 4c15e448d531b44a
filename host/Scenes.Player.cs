// The player: the prefab that PlayerSpawn instantiates (body, look pivot and camera, input, attack, damage, stats,
// stamina), its weapon and shell prefabs, and in GameScene the spawn point, a sack of weapons by the shore, the level
// manager, the game over manager and the HUD (stats, stamina, level, target info, crosshair, touch controls, game over
// screen, name field).
using System.Runtime.CompilerServices;
using Game;
using Game.Character;
using Game.Character.PersonEquip;
using Game.Character.PlayerAttack;
using Game.Character.PlayerStats;
using Game.CombatSystem;
using Game.DataBase.Classes;
using Game.Environment;
using Game.GameOver;
using Game.Interaction;
using Game.Player;
using Game.Player.Input;
using Game.UI;
using Game.UI.Player;
using Patterns.Portable.CNControls.Scripts.Controllers;
using Patterns.Portable.GameConditions;
using Patterns.PostProcessing;
using Plugins.Advertisment.Common;
using SciptableObjects.ScriptableEvents;
using SciptableObjects.SerializableList;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The assets the player prefab shares with the HUD and the game over manager, as a scene shares
        /// its ScriptableObject assets with a prefab.</summary>
        static class PlayerAssets
        {
            /// <summary>
            /// Health is shared the most: HumanoidMetrics, DamageReciever, the HUD bar and
            /// GameOverManager all receive this one instance.
            /// </summary>
            public static SerializedAdvancedMetric Health;
            public static SerializedAdvancedMetric Hunger, Thirst, Energy, Stamina;
            /// <summary>
            /// StaminaModule raises these as OnStaminaDrowFailed and OnStaminaPercentsChange, and
            /// AddPlayer subscribes StaminaUIController to them. RegisterPlayer must therefore run
            /// before AddPlayer, or the subscriptions there hit null and throw.
            /// </summary>
            public static ScriptableEvent StaminaFailed;
            public static FloatScriptableEvent StaminaPercents;
            /// <summary>
            /// Prefab goes to PlayerSpawn and Corpse to GameOverManager.
            /// </summary>
            public static GameObject Prefab, Corpse;
            /// <summary>
            /// AnimateWeapon puts Cast on the player's Animator while a fishing weapon is equipped.
            /// </summary>
            public static RuntimeAnimatorController Cast;
        }

        /// <summary>The interactables near which the player's InteractionTrigger looks (InteractableModule.InteractableList).</summary>
        public static InteractableList Interactables { get; private set; }

        /// <summary>
        /// MetricBar also uses this as a fallback, so a bar with no metric given gets its own
        /// metric named after the bar.
        /// </summary>
        static SerializedAdvancedMetric PlayerMetric(string name)
        {
            var metric = ScriptableObject.CreateInstance<SerializedAdvancedMetric>();
            metric.name = name;
            return metric;
        }

        /// <summary>
        /// The shared metrics, events and Interactables are assigned before PlayerPrefab is handed
        /// to Engine.CreateAsset. PlayerPrefab reads all of them, so they are set whenever it runs.
        /// </summary>
        static partial void RegisterPlayer()
        {
            PlayerAssets.Health = PlayerMetric("PlayerHealth");
            PlayerAssets.Hunger = PlayerMetric("PlayerHunger");
            PlayerAssets.Thirst = PlayerMetric("PlayerThirst");
            PlayerAssets.Energy = PlayerMetric("PlayerEnergy");
            PlayerAssets.Stamina = PlayerMetric("PlayerStamina");
            PlayerAssets.StaminaFailed = ScriptableObject.CreateInstance<ScriptableEvent>();
            PlayerAssets.StaminaPercents = ScriptableObject.CreateInstance<FloatScriptableEvent>();
            Interactables = ScriptableObject.CreateInstance<InteractableList>();
            // The rod's attack clip: the cast sends the attack's animation event once (the other weapons' clips send
            // none, and their swings keep their own timing).
            var cast = new AnimationClip { name = "FishingCast", length = 1f };
            // AttackStart fires 0.4 s into the 1 s clip, that is 40% of the way through the cast.
            cast.AddEvent(new AnimationEvent { functionName = "AttackStart", time = 0.4f });
            PlayerAssets.Cast = new RuntimeAnimatorController();
            // The clip is keyed to HumanoidAttack's attack trigger and attack layer, so the rod's
            // cast plays where the attack animation would.
            PlayerAssets.Cast.AddTriggerClip(HumanoidAttack.AnimatorAttackTrigger, HumanoidAttack.ATTACK_LAYER, cast);
            PlayerAssets.Prefab = Engine.CreateAsset(PlayerPrefab);
            // The corpse prefab needs only an Animator, a BoxCollider and a DestroyableObject.
            PlayerAssets.Corpse = Engine.CreateAsset(() =>
            {
                var corpse = Obj("PlayerCorpse");
                Add<Animator>(corpse);
                Add<BoxCollider>(corpse);
                Add<DestroyableObject>(corpse);
                return corpse;
            });

            // Weapons held in hand and the shells they shoot (SmartPool spawns "Items/<name>").
            foreach (var weapon in new[] { "StoneAxe", "Spear", "Torch", "Bucket" })
            {
                var name = weapon;
                // Each path "Items/<name>" maps to a factory, and the lambda captures that
                // iteration's name. Melee weapons and the bucket are bare objects.
                Resources.Register("Items/" + name, () => Engine.CreateAsset(() => Obj(name)));
            }
            foreach (var weapon in new[] { "Bow", "Crossbow", "FishingRod" })
            {
                var name = weapon;
                Resources.Register("Items/" + name, () => Engine.CreateAsset(() =>
                {
                    var go = Obj(name);
                    var dot = Obj("ShellSpawnDot", go.transform);
                    // The shell spawn point sits 0.5 units forward along the weapon's local z
                    // axis.
                    dot.transform.localPosition = new Vector3(0f, 0f, 0.5f);
                    Add<WeaponObject>(go, ("ShellSpawnDot", dot.transform));
                    return go;
                }));
            }
            foreach (var shell in new[] { "Arrow", "Bolt", "Cork" })
            {
                var name = shell;
                Resources.Register("Items/" + name, () => Engine.CreateAsset(() =>
                {
                    var go = Obj(name);
                    // A kinematic Rigidbody is not moved by gravity or forces, so the shell stays
                    // put until its behaviour moves it.
                    Add<Rigidbody>(go).isKinematic = true;
                    var condition = Add<ColliderCondition>(go);
                    var trajectory = Obj("Trajectory", go.transform);
                    // The name is compared exactly, so only "Cork" gets the line and the impulse.
                    // The impulse (0, 5, 10) is twice as strong forward as up.
                    if (name == "Cork")
                        Add<CorkBehaviour>(go, ("_condition", condition), ("Trajectory", trajectory), ("Line", Add<LineRenderer>(go)),
                            ("LaunchImpulse", new Vector3(0f, 5f, 10f)));
                    else
                        Add<RigidbodyShellBehaviour>(go, ("_condition", condition), ("Trajectory", trajectory));
                    return go;
                }));
            }
        }

        /// <summary>The player prefab: named "Player" for its SourceBalance row.</summary>
        static GameObject PlayerPrefab()
        {
            var player = Obj("Player");
            var collider = Add<CapsuleCollider>(player);
            collider.center = new Vector3(0f, 0.9f, 0f);
            // With height 1.8 centred at y 0.9, the capsule runs from y 0 to 1.8, so its base sits
            // at the object's origin. The radius is 0.3.
            collider.height = 1.8f;
            collider.radius = 0.3f;
            var animator = Add<Animator>(player);

            // The look pivot follows the body at eye height and carries the first-person camera.
            var look = Obj("LookRoot", player.transform);
            var cameraObject = Obj("PlayerCamera", look.transform);
            // The MainCamera tag lets Camera.main find this camera.
            cameraObject.tag = "MainCamera";
            var camera = Add<Camera>(cameraObject);
            var hand = Obj("Hand", cameraObject.transform);
            // The hand sits 0.3 right, 0.3 down and 0.5 ahead of the camera, so weapons under it
            // follow the view.
            hand.transform.localPosition = new Vector3(0.3f, -0.3f, 0.5f);
            var shellDot = Obj("ShellSpawnDot", hand.transform);

            var controller = Add<HumanoidController>(player, ("_animator", animator), ("Cc", collider));
            // These point the controller's look targeting at the pivot and its first-person camera
            // at the camera made above.
            controller._targetManager._targetRoot = look.transform;
            controller._firstPersonCamera.Camera = camera;

            var metrics = Add<HumanoidMetrics>(player, ("_health", PlayerAssets.Health), ("_thirst", PlayerAssets.Thirst),
                ("_hunger", PlayerAssets.Hunger), ("_energy", PlayerAssets.Energy));
            var stamina = Add<StaminaModule>(player, ("_stamina", PlayerAssets.Stamina),
                ("OnStaminaDrowFailed", PlayerAssets.StaminaFailed), ("OnStaminaPercentsChange", PlayerAssets.StaminaPercents));
            Add<DamageReciever>(player, ("_health", PlayerAssets.Health));

            // The attack manager as the editor serializes it: its ranged states keep only their shell spawn point.
            var manager = (AttacksManager)RuntimeHelpers.GetUninitializedObject(typeof(AttacksManager));
            var fishing = (AttackFishingState)RuntimeHelpers.GetUninitializedObject(typeof(AttackFishingState));
            fishing._shellSpawnDot = shellDot.transform;
            manager._attackFishing = fishing;
            // HumanoidAttack shares the body's Animator and the StaminaModule above.
            var attack = Add<HumanoidAttack>(player, ("_animator", animator), ("_staminaModule", stamina), ("AttacksManager", manager));
            Add<EquipController>(player, ("EquipVisualManager", Add<EquipVisualController>(player, ("WeaponRoot", hand.transform))));
            Add<PersonInput>(player, ("_controller", controller), ("_attackController", attack));
            Add<InteractionTrigger>(player, ("_interactableList", Interactables));
            // GetComponent finds the PersonInput added just above, so this line has to come after
            // it.
            Add<PlayerObject>(player, ("Metrics", metrics), ("_staminaModule", stamina),
                ("Input", player.GetComponent<PersonInput>()));
            return player;
        }

        static partial void AddPlayer(Transform root)
        {
            // The island's ground under the spawn point, so the player stands.
            var ground = Obj("Ground", root);
            // The ground carries GroundTag.
            ground.tag = GroundTag;
            var groundCollider = Add<BoxCollider>(ground);
            groundCollider.center = new Vector3(0f, -0.5f, 0f);
            // The box is 1000 by 1000 across and 1 thick, centred 0.5 below the ground object, so
            // its top is at the object's y. With the object at the origin, that top is level with
            // the spawn point's y of 0 and the capsule's base.
            groundCollider.size = new Vector3(1000f, 1f, 1000f);

            // By the shore south of the spawn point: a sack with the weapons and their shells.
            Sack("WeaponSack", root, new DropItem(12009002, "Torch", 1, 1f), new DropItem(12009003, "Bow", 1, 1f),
                new DropItem(12009004, "Crossbow", 1, 1f), new DropItem(12009005, "FishingRod", 1, 1f), new DropItem(12009006, "Bucket", 1, 1f),
                new DropItem(15009001, "Arrow", 10, 1f), new DropItem(15009002, "Bolt", 10, 1f), new DropItem(15009003, "Cork", 10, 1f))
                .transform.position = new Vector3(10f, 0f, -44f);

            var spawn = Obj("PlayerSpawn", root);
            // The spawn point is at z 10 and the sack at z -44, so the sack lies 54 units away
            // along z.
            spawn.transform.position = new Vector3(10f, 0f, 10f);
            Add<PlayerSpawn>(spawn, ("_prefab", PlayerAssets.Prefab));
            Add<PlayerLevelManager>(Obj("PlayerLevelManager", root));

            EquipController.OnRecordEquiped -= AnimateWeapon;
            // Removing the handler before adding it leaves one subscription on this static event,
            // even if AddPlayer runs more than once. Removing a handler that is not subscribed
            // does nothing.
            EquipController.OnRecordEquiped += AnimateWeapon;
            // A post-process manager is added only when the scene has none. Its stealth volume
            // starts disabled.
            if (root.GetComponentInChildren<PostProcessManager>(true) == null)
            {
                var post = Obj("PostProcess", root);
                var stealth = Add<Behaviour>(Obj("StealthVolume", post.transform));
                stealth.enabled = false;
                Add<PostProcessManager>(post, ("_stealthVolume", stealth));
            }

            var uiManager = root.GetComponentInChildren<GameUIManager>(true) ?? Add<GameUIManager>(Obj("GameUI", root));
            var gameCanvas = uiManager.GetComponentInChildren<GameCanvasUIController>(true)
                ?? Add<GameCanvasUIController>(Obj("GameCanvas", uiManager.transform));
            // An existing Hud is reused. A new one is written back to the canvas so later lookups
            // find it.
            var hud = gameCanvas.Hud != null ? gameCanvas.Hud.transform : Obj("Hud", gameCanvas.transform).transform;
            if (gameCanvas.Hud == null) gameCanvas.Hud = hud.gameObject;

            foreach (var (name, metric) in new[] { ("HealthBar", PlayerAssets.Health), ("HungerBar", PlayerAssets.Hunger),
                         ("ThirstBar", PlayerAssets.Thirst), ("EnergyBar", PlayerAssets.Energy) })
                MetricBar(name, hud, metric);

            var staminaPanel = Obj("StaminaPanel", hud);
            var staminaBar = Obj("StaminaBar", staminaPanel.transform);
            var staminaUi = Add<StaminaUIController>(staminaPanel, ("_panel", staminaBar), ("_dynamicImage", Fill(staminaBar)),
                ("tintImage", Add<Image>(staminaPanel)));
            // The HUD subscribes directly to the runtime events that the prefab's StaminaModule
            // raises.
            PlayerAssets.StaminaPercents.OnExecute += staminaUi.UpdatePercents;
            PlayerAssets.StaminaFailed.OnExecute += staminaUi.StartDrowFailIndication;

            var level = Obj("Level", hud);
            Add<PlayerLevelUIController>(level, ("_levelText", Label("LevelText", level.transform)),
                ("_fillImage", Add<Image>(Obj("LevelFill", level.transform))));
            var delta = Label("LevelDelta", hud);
            Add<LevelDeltaUIController>(delta.gameObject, ("DeltaText", delta), ("DefaultColor", Color.white));

            var targetInfo = Obj("TargetInfo", hud);
            var targetPanel = Obj("TargetPanel", targetInfo.transform);
            Add<TargetInfoUIController>(targetInfo, ("_panel", targetPanel),
                ("_uiIndicator", MetricBar("TargetHealth", targetPanel.transform, null)),
                ("_nameText", Label("TargetName", targetPanel.transform)));
            // The RectTransform is part of the object from creation, and SetParent with false
            // keeps its local values instead of its world position.
            var crossHairTarget = new GameObject("Target", typeof(RectTransform));
            crossHairTarget.transform.SetParent(hud, false);
            Add<CrossHairUIController>(Obj("CrossHair", gameCanvas.transform), ("_target", crossHairTarget.transform));

            var controls = Controls(gameCanvas.transform);
            // Controls are built on every call, but the canvas takes them only if it has none yet.
            if (gameCanvas.UserControlls == null) gameCanvas.UserControlls = controls;

            var nameRoot = Obj("PlayerName", hud);
            var field = Obj("NameInput", nameRoot.transform).AddComponent<InputField>();
            var names = Add<PlayerNameManager>(nameRoot, ("InputField", field));
            Button("NameOkButton", nameRoot.transform, () => names.Check(field));

            var gameOverPanel = Obj("GameOverPanel", uiManager.transform, false);
            // The AdvertiseCaller sits on the game over panel's own object.
            var gameOverUi = Add<GameOverUIConroller>(gameOverPanel, ("_AdvertiseCaller", Add<AdvertiseCaller>(gameOverPanel)));
            Label("Title", gameOverPanel.transform, "You died");
            Button("RespawnButton", gameOverPanel.transform, gameOverUi.Respawn);
            Button("RespawnHereButton", gameOverPanel.transform, gameOverUi.RespawnHere);
            Add<GameOverManager>(Obj("GameOverManager", root), ("GameOverUIConroller", gameOverUi),
                ("PlayerHealth", PlayerAssets.Health), ("CorpsePrefab", PlayerAssets.Corpse));
        }

        /// <summary>The player's attack clips follow the weapon in hand, as an override controller per weapon gives them.</summary>
        static void AnimateWeapon(ItemRecord record, bool state, IEquipable balance)
        {
            // Only Weapon balances act, and only once a player exists. Equipping a fishing weapon
            // sets Cast. Equipping any other weapon, or unequipping one (state false), sets null.
            // For example, equipping the rod sets Cast and unequipping it clears the controller
            // again. Equipables that are not weapons leave the controller as it is.
            if (balance is Weapon weapon && PlayerObject.Instance != null)
                PlayerObject.Instance.Attack.Animator.runtimeAnimatorController =
                    state && weapon.AttackType == Game.Constants.AttackType.Fishing ? PlayerAssets.Cast : null;
        }

        /// <summary>
        /// The Image is added first and handed to DynamicImageFill as its MainImage on the same
        /// object.
        /// </summary>
        static DynamicImageFill Fill(GameObject go) => Add<DynamicImageFill>(go, ("MainImage", Add<Image>(go)));

        static MetricUIIndicator MetricBar(string name, Transform parent, SerializedMetric metric)
        {
            var bar = Obj(name, parent);
            return Add<MetricUIIndicator>(bar, ("_linkedMetric", metric ?? PlayerMetric(name)), ("_dynamicFill", Fill(bar)),
                ("_displayText", Label("Value", bar.transform)));
        }

        /// <summary>The touch controls: stick, run and crouch toggles, jump, attack and block buttons, use and build panels.</summary>
        static PlayerControllsUIController Controls(Transform parent)
        {
            var go = Obj("Controls", parent);
            var t = go.transform;
            var controlls = Obj("ControllsPanel", t);
            var move = Obj("MovePanel", controlls.transform);
            var attackPanel = Obj("AttackPanel", controlls.transform);
            var attack = Obj("AttackButton", attackPanel.transform);
            Add<Image>(attack);
            // The button names come from AttackInputModule's constants, so this button and that
            // module agree on the name. Jump uses a literal.
            Add<SimpleButton>(attack, ("ButtonName", AttackInputModule.ATTACK_BUTTON));
            var block = Obj("BlockButton", attackPanel.transform);
            Add<SimpleButton>(block, ("ButtonName", AttackInputModule.BLOCK_BUTTON));
            var jump = Obj("JumpButton", move.transform);
            Add<SimpleButton>(jump, ("ButtonName", "Jump"));
            var run = Obj("RunToggle", move.transform).AddComponent<Toggle>();
            // isOn is set before the listener is added below, so this initial value does not call
            // SetRun.
            run.isOn = InputData.IsRun;
            var crouch = Obj("CrouchToggle", move.transform).AddComponent<Toggle>();
            var autoAttack = Obj("AutoAttackToggle", attackPanel.transform).AddComponent<Toggle>();
            var use = Obj("UseButton", controlls.transform);
            var useProgress = Add<Image>(Obj("UseProgress", use.transform));
            var joystick = Add<SimpleJoystick>(Obj("Joystick", move.transform));
            // The build panel starts with the false flag, and CrouchButton gets the crouch
            // toggle's object rather than the toggle.
            var ui = Add<PlayerControllsUIController>(go, ("ControllsPanel", controlls), ("MovePanel", move),
                ("AttackPanel", attackPanel), ("Attack", attack), ("AttackButton", Add<ImageTintUIModule>(attack)),
                ("AutoAttackToggle", autoAttack), ("Durability", Add<Image>(Obj("Durability", attackPanel.transform))),
                ("WeaponIcon", Add<Image>(Obj("WeaponIcon", attackPanel.transform))), ("BlockButton", block),
                ("JumpButton", jump), ("CrouchButton", crouch.gameObject), ("UseButton", use), ("UseProgress", useProgress),
                ("TouchPad", Obj("TouchPad", t)), ("Joystick", joystick), ("BuildPanel", Obj("BuildPanel", t, false)));
            // As in the settings panel, each listener ignores the value and passes its toggle to
            // the controller.
            run.onValueChanged.AddListener(_ => ui.SetRun(run));
            crouch.onValueChanged.AddListener(_ => ui.SetCrouch(crouch));
            autoAttack.onValueChanged.AddListener(_ => ui.SetAutoAttack(autoAttack));
            return ui;
        }
    }
}
