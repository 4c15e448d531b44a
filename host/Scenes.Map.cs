// The world: the Weather scene (day cycle, sky, fog, clouds), the GlobalMap scene (map camera and input, islands,
// info panel, pointers, boat trips, ship wrecks) and what GameScene holds of it (the boat, water, island
// streaming, fishing, ambient sound, fire light).
using System.Collections.Generic;
using Game;
using Game.DayCycle;
using Game.Fishing;
using Game.GlobalMap;
using Game.GlobalMap.Path;
using Game.Interaction.GameInteractables;
using Game.ShipWreck;
using Game.UI;
using Patterns.Portable.Cameras;
using Patterns.Portable.CNControls.Scripts.Controllers;
using Patterns.Portable.UI.UIController;
using Patterns.Portable.UI.UISlot;
using Patterns.SaveSystems;
using SciptableObjects.AudioEvents;
using SciptableObjects.ScriptableEvents;
using Systems.CustomLight;
using Systems.Seamless_World;
using Systems.SoundSystem;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Weather;
using static Host.Build;
using Object = UnityEngine.Object;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>Shared assets: the list the map's tracked objects join, and the day/night event.</summary>
        public static readonly TrackingList MapTrackingList = ScriptableObject.CreateInstance<TrackingList>();
        public static readonly ScriptableEventBool DayNightEvent = ScriptableObject.CreateInstance<ScriptableEventBool>();

        /// <summary>The islands of the world map: name (IslandData.Name), position and size, in world units.</summary>
        static readonly (string name, Vector3 position, Vector3 size)[] Islands =
        {
            ("HomeIsland", new Vector3(0, 0, 0), new Vector3(100, 0, 100)),
            ("NorthIsland", new Vector3(1000, 0, 1500), new Vector3(200, 0, 200)),
            ("WestIsland", new Vector3(-100, 0, 900), new Vector3(100, 0, 100)),
            ("Islet", new Vector3(400, 0, 100), new Vector3(50, 0, 50)),
        };

        /// <summary>The SeamlessWorld segment scenes (rows of the balance table of that name).</summary>
        static readonly string[] Segments = { "Segment_0_0", "Segment_1_0", "Segment_10_15", "Segment_-1_9", "Segment_4_1" };

        static partial void RegisterMap()
        {
            SceneManager.Register("Weather", WeatherScene);
            SceneManager.Register("GlobalMap", GlobalMapScene);
            foreach (var segment in Segments)
            {
                var name = segment;
                SceneManager.Register(name, () => Add<BoxCollider>(Obj(name + "Ground"), ("size", new Vector3(100, 1, 100))).gameObject.tag = GroundTag);
            }
        }

        /// <summary>Weather: the day cycle with the sky, fog, clouds and the day/night controller.</summary>
        static void WeatherScene()
        {
            var root = Obj("WeatherRoot").transform;
            var cycle = Add<DayCycleManager>(Obj("DayCycle", root));
            Add<TOD_Sky>(Obj("Sky", root));
            Add<SimpleFog>(Obj("Fog", root), ("UnderwaterFogReciver", Obj("UnderwaterFog", root, false)));
            Add<SimpleClouds>(Obj("Clouds", root), ("Parameters", new SimpleClouds.CloudParameters()));
            // Day while the curve is positive: from a quarter to three quarters of the cycle.
            var curve = new AnimationCurve(new Keyframe(0f, -1f), new Keyframe(0.25f, 0f), new Keyframe(0.5f, 1f),
                new Keyframe(0.75f, 0f), new Keyframe(1f, -1f));
            Add<GameCycleController>(Obj("GameCycle", root), ("Cycle", cycle), ("CycleCurve", curve), ("Event", DayNightEvent));
        }

        /// <summary>GlobalMap: the world seen from above, with its islands, the boat trips and the ship wrecks.</summary>
        static void GlobalMapScene()
        {
            var root = Obj("GlobalMapRoot").transform;

            // The camera looks straight down at LookRoot from Hieght above it; panning moves LookRoot.
            var lookRoot = Obj("MapLookRoot", root).transform;
            lookRoot.position = new Vector3(50, 0, 50);
            lookRoot.rotation = Quaternion.Euler(90, 0, 0);
            var cameraGo = Obj("MapCamera", root);
            cameraGo.transform.rotation = Quaternion.Euler(90, 0, 0);
            var camera = Add<Camera>(cameraGo, ("farClipPlane", 5000f));
            var follow = Add<FollowTarget>(cameraGo, ("Target", lookRoot), ("Offset", Vector3.back * 1200f));
            var look = Add<MapInputModule>(cameraGo, ("LookRoot", lookRoot), ("FollowTarget", follow));

            var boatManager = Add<BoatManager>(Obj("BoatManager", root));

            // The map screen: back, zoom, trip timer and the island info panel.
            var canvas = Obj("MapCanvas", root).transform;
            var panel = Obj("Panel", canvas);
            var mapUi = Add<GlobalMapUIController>(canvas.gameObject, ("Panel", panel));
            Button("BackButton", panel.transform, mapUi.BackToGame);
            // A tap on the map: the touch pad holds the virtual button at the middle of the screen.
            var touchPad = Obj("TouchPad", panel.transform);
            touchPad.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            Add<SimpleButton>(touchPad, ("ButtonName", "Map Screen Touch"));
            var scale = Slider("Scale", panel.transform);
            scale.value = 1f;
            scale.onValueChanged.AddListener(_ => mapUi.ScaleValueChanged(scale));
            var timer = Obj("Timer", canvas);
            var timerUi = Add<PathUIController>(timer, ("_timer", Label("Text", timer.transform)));

            var info = Obj("InfoPanel", canvas).transform;
            var swimPanel = Obj("SwimPanel", info);
            var infoPanel = Add<InfoPanelUIController>(info.gameObject,
                ("NameText", Label("Name", info)), ("PvpText", Label("Pvp", info)),
                ("resourcesRoot", Obj("Resources", info).transform), ("prefab", ResourceSlotPrefab()),
                ("_swimPanel", swimPanel), ("_tipPanel", Label("Tip", info, "Step aboard a boat to travel.").gameObject),
                ("TimerGo", Label("TimerGo", swimPanel.transform)), ("SwimEnergy", Label("SwimEnergy", swimPanel.transform)),
                ("TimerDrift", Label("TimerDrift", swimPanel.transform)));
            Set(infoPanel, "_swimButton", Button("SwimButton", swimPanel.transform, () => infoPanel.SwimButton(false)).gameObject);
            Set(infoPanel, "DriftButton", Button("DriftButton", swimPanel.transform, () => infoPanel.SwimButton(true)).gameObject);
            Button("CloseButton", info, infoPanel.Close);

            // Trips: the path manager with its time, visual and save controllers.
            var pathGo = Obj("PathManager", root);
            Add<PathTimeController>(pathGo, ("_UiController", timerUi), ("_playerEnergy", PlayerEnergy()));
            Add<PathVisualController>(pathGo, ("_renderer", Add<LineRenderer>(Obj("PathLine", root))), ("_material", new Material((Shader)null)));
            Add<PathSaveController>(pathGo);
            var pathManager = Add<PathManager>(pathGo, ("infoPanel", infoPanel));
            Add<MapManager>(Obj("MapManager", root), ("BoatManager", boatManager), ("PathManager", pathManager));
            Add<MapInputManager>(Obj("MapInput", root), ("camera", camera), ("UiController", mapUi), ("_LookController", look));

            // Pointers over every tracked object, and the islands that are tracked.
            var pointers = Obj("Pointers", root);
            Add<GlobalMapPointers>(pointers, ("Prefab", PointerPrefab()), ("Camera", cameraGo.transform), ("_trackingList", MapTrackingList));
            var islands = Obj("Islands", root).transform;
            foreach (var (name, position, size) in Islands)
            {
                var island = Obj(name, islands);
                island.transform.position = position;
                Add<IslandInfo>(island, ("_trackingList", MapTrackingList), ("Size", size), ("collider", MapCollider(island.transform, size)));
            }

            // Ship wrecks: three places at sea, filled with debris by the timed wreck events.
            var wrecks = Obj("Wrecks", root);
            var generators = new List<ShipWreckGenerator>();
            var debris = DebrisPrefab();
            foreach (var position in new[] { new Vector3(400, 0, 300), new Vector3(-300, 0, 900), new Vector3(700, 0, -400) })
            {
                var wreck = Obj("ShipWreck" + generators.Count, wrecks.transform);
                wreck.transform.position = position;
                var wreckInfo = Add<IslandInfo>(wreck, ("_trackingList", MapTrackingList), ("Size", new Vector3(20, 0, 20)),
                    ("collider", MapCollider(wreck.transform, new Vector3(20, 0, 20))));
                var id = Add<ConstantInstanceID>(wreck, ("_handlerId", 7000 + generators.Count));
                generators.Add(Add<ShipWreckGenerator>(wreck, ("radius", 10f), ("IdModule", id), ("info", wreckInfo),
                    ("data", new[] { new WreckData { obj = debris, count = 3 } }), ("spawned", new List<GameObject>())));
            }
            var events = new GameTimeEvent[] { Add<FirstWreckEvent>(wrecks), Add<RegularWreckEvent>(wrecks), Add<OfflineWreckEvent>(wrecks) };
            Add<WreckManager>(wrecks, ("Awalible", generators.ToArray()), ("AllEvents", events));

            var mapEvent = Add<GlobalMapGameEvent>(Obj("GlobalMapEvent", root));
            Add<GameEventsManager>(Obj("GameEvents", root), ("array", new SimpleGameEvent[] { mapEvent }));
            Add<MapGameEvents>(Obj("MapGameEvents", root));

            // The map screen is one of the game's UI controllers when the game's UI is loaded (GameScene, built before).
            var gameUi = Object.FindObjectOfType<GameUIManager>();
            if (gameUi != null && !gameUi.UIControllers.Contains(mapUi)) gameUi.UIControllers.Add(mapUi);
        }

        /// <summary>What GameScene holds of the world.</summary>
        static partial void AddMap(Transform root)
        {
            var world = Obj("World", root).transform;
            Add<SetDayTime>(Obj("DayTime", world));
            Add<PointLightManager>(Obj("PointLights", world), ("_activeFires", new List<GameFire>()), ("_allLights", new Light[0]));
            var fire = Obj("Campfire", world);
            fire.transform.position = new Vector3(15, 0, 5);
            Add<GameFire>(fire, ("_light", Add<Light>(Obj("FireLight", fire.transform), ("type", LightType.Point))));
            Add<SetPhysicParent>(fire);
            var fireflies = Obj("Fireflies", fire.transform);
            Add<ParticleSystem>(fireflies);
            Add<FireflyParticleCollision2>(fireflies, ("instantiateOnParticleCollision", SparkPrefab()));

            // The boat at the shore of the home island, a body the water bears (no gravity, or it sinks off the island), and the
            // water that follows it.
            var boat = Obj("Boat", world);
            boat.transform.position = new Vector3(60, 0, -70);
            Add<Rigidbody>(boat, ("useGravity", false));
            var box = Add<BoxCollider>(boat, ("size", new Vector3(3, 1, 6)));
            Add<NavMeshAgent>(boat);
            Add<BoatController>(boat, ("_boxCollider", box), ("_agent", boat.GetComponent<NavMeshAgent>()));
            Add<BoatInteractable>(boat);
            Add<WaterManager>(Obj("Water", world), ("FollowTransform", boat.transform), ("WaterPrefab", WaterPrefab()),
                ("GroundPrefab", GroundPrefab()), ("spawnGroundOffset", Vector3.down * 20), ("spawned", new List<GameObject>()));

            Add<LocationManager>(Obj("LocationManager", world));

            // Ambient sound by zone: the beach of the home island, the ocean around it.
            var zones = Obj("SoundZones", world).transform;
            var beach = Add<SoundZone>(Obj("Beach", zones), ("Type", AmbientSoundType.Beach), ("Bounds", new Bounds(new Vector3(50, 0, 50), new Vector3(300, 200, 300))));
            var ocean = Add<SoundZone>(Obj("Ocean", zones), ("Type", AmbientSoundType.Ocean), ("Bounds", new Bounds(Vector3.zero, new Vector3(10000, 400, 10000))));
            Add<SoundZoneManager>(zones.gameObject, ("Zones", new List<SoundZone> { beach, ocean }));
            var sound = Obj("Sound", world);
            var ambient = Add<SoundStateMachine>(Obj("Ambient", sound.transform), ("States", new List<PairStateSound>
            {
                new PairStateSound { Type = AmbientSoundType.Beach, Audio = Fading("BeachAmbient") },
                new PairStateSound { Type = AmbientSoundType.Ocean, Audio = Fading("OceanAmbient") },
            }));
            var additive = Add<SoundStateMachine>(Obj("Additive", sound.transform), ("ContiniousSounds", new List<PairAwalibleStateSound>
            {
                new PairAwalibleStateSound { ContiniousAudio = Fading("Waves"), AwalibleTypes = new[] { AmbientSoundType.Beach, AmbientSoundType.Ocean } },
            }));
            Add<GameSoundManager>(sound, ("AmbientStateMachine", ambient), ("AdditiveStateMachine", additive));

            // Fishing, with its screen among the game's UI controllers: a child of GameUIManager, also put in its list
            // when that list is set explicitly (an empty one is collected from the children later).
            var gameUi = root.GetComponentInChildren<GameUIManager>(true) ?? Add<GameUIManager>(Obj("GameUI", root));
            var fishingUi = FishingScreen(gameUi.transform);
            var uiList = (List<UIController>)typeof(UIControllerParent)
                .GetField("_uiControllers", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(gameUi);
            if (uiList.Count > 0) uiList.Add(fishingUi);
            Add<FishingSystem>(Obj("Fishing", world), ("UiController", fishingUi));
        }

        static FishingUIController FishingScreen(Transform parent)
        {
            var screen = Obj("FishingScreen", parent, false).transform;
            var pull = Obj("PullPanel", screen);
            var pullButton = Button("PullButton", pull.transform);
            var tip = Label("Tip", pull.transform, "Pull!");
            var rotate = new GameObject("Rotate", typeof(RectTransform));
            rotate.transform.SetParent(pull.transform, false);
            var pullUi = Add<FishingPullUIController>(pull, ("_pullButton", pullButton), ("rotateImage", (RectTransform)rotate.transform),
                ("tip", tip.gameObject), ("randomLimitsVector2", new Vector4(-200, 200, -100, 100)));
            pullButton.onClick.AddListener(pullUi.Pull);
            var swipe = Obj("SwipePanel", screen, false);
            Add<FishingSwipeUIController>(swipe, ("_fillProgress", Obj("Fill", swipe.transform).AddComponent<Image>()));
            var fishingUi = Add<FishingUIController>(screen.gameObject, ("_panelPull", pullUi), ("_panelSwipe", swipe.GetComponent<FishingSwipeUIController>()),
                ("Title", Label("Title", screen)));
            Set(fishingUi, "_breakButton", Button("CancelButton", screen, fishingUi.Cancel).gameObject);
            return fishingUi;
        }

        /// <summary>A box on layer 28 (the map's raycast layer) over an island's area.</summary>
        static GameObject MapCollider(Transform island, Vector3 size)
        {
            var go = Obj("MapCollider", island);
            go.layer = 28;
            Add<BoxCollider>(go, ("center", size / 2f), ("size", new Vector3(size.x, 10, size.z)));
            return go;
        }

        /// <summary>The player's energy metric, the one that trips spend (the player prefab's).</summary>
        static SerializedMetric PlayerEnergy() => PlayerAssets.Energy;

        static ScriptableFadingAudio Fading(string clip)
        {
            var audio = ScriptableObject.CreateInstance<ScriptableFadingAudio>();
            audio.name = clip;
            audio.Clips = new[] { AudioClip.Create(clip, 44100 * 60, 1, 44100, false) };
            return audio;
        }

        static GameObject ResourceSlotPrefab() => Engine.CreateAsset(() =>
        {
            var go = Obj("ResourceSlot");
            go.AddComponent<SimpleUISlot>();
            return go;
        });

        static GameObject PointerPrefab() => Engine.CreateAsset(() =>
        {
            var go = Obj("Pointer");
            Add<PointerUIController>(go, ("canvas", go.AddComponent<Canvas>()), ("pointerImage", Obj("Icon", go.transform).AddComponent<Image>()),
                ("title", Label("Title", go.transform)), ("lookAt", go.AddComponent<LookAt>()));
            return go;
        });

        static GameObject DebrisPrefab() => Engine.CreateAsset(() =>
        {
            var go = Obj("Debris");
            Add<BoxCollider>(go, ("size", new Vector3(2, 1, 2)));
            go.AddComponent<MeshRenderer>();
            return go;
        });

        static GameObject WaterPrefab() => Engine.CreateAsset(() =>
        {
            // Fishing casts hit water: tag Water, layer 4 (the cork's collision layer), with a drop spot.
            var go = Obj("WaterTile");
            go.tag = "Water";
            go.layer = 4;
            Add<BoxCollider>(go, ("size", new Vector3(100, 1, 100)));
            go.AddComponent<DropInteractable>();
            return go;
        });

        static GameObject GroundPrefab() => Engine.CreateAsset(() =>
        {
            var go = Obj("SeaGround");
            go.layer = 31;
            Add<BoxCollider>(go, ("size", new Vector3(100, 1, 100)));
            return go;
        });

        static GameObject SparkPrefab() => Engine.CreateAsset(() =>
        {
            var go = Obj("Spark");
            go.AddComponent<AudioSource>().clip = AudioClip.Create("Spark", 4410, 1, 44100, false);
            go.AddComponent<FireflyParticleAudio2>();
            return go;
        });
    }
}
