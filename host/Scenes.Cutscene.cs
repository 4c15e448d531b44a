// The new game's opening and the helpers: the "NewGameCutscene" scene (the staged character made from the player
// prefab that PlayerSpawn holds, its root, the walk target by the chest, the look target, the chest with loot, the
// fake canvas), the "HelperInterface" scene (HelperUIController), and in GameScene the HelperController, the tips
// (TipsManager, TipsUIController), the use button's controllers, the effects bar (EffectsUIController) and the
// inventory preview camera; the "SimpleWorldCanvas" prefab that world progress bars load.
using System.Reflection;
using Game;
using Game.Cutscene.Cutscene.Custom;
using Game.DataBase.Classes;
using Game.Character;
using Game.Character.PersonEquip;
using Game.Interaction;
using Game.Interaction.GameInteractables;
using Game.Tips;
using Game.Use;
using HelperSystem;
using Patterns.Portable.UI.UISlot;
using Patterns.Portable.UI.UISlot.Modules;
using RootMotion.FinalIK;
using UI.Gestures;
using UI.Helper;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Host.Build;
using Object = UnityEngine.Object;

namespace Host
{
    public static partial class Scenes
    {
        static partial void RegisterCutscene()
        {
            SceneManager.Register("NewGameCutscene", NewGameCutsceneScene);
            SceneManager.Register("HelperInterface", HelperInterfaceScene);
            var worldCanvas = Engine.CreateAsset(() =>
            {
                var go = Obj("SimpleWorldCanvas");
                Add<SimpleWorldCanvas>(go, ("_canvas", Add<Canvas>(go)), ("_fillImage", Add<Image>(Obj("Fill", go.transform))),
                    ("_text", Label("Text", go.transform)));
                return go;
            });
            Resources.Register("SimpleWorldCanvas", () => worldCanvas);
        }

        static partial void AddCutscene(Transform root)
        {
            var helper = Obj("HelperController", root);
            Add<HelperEventListener>(helper);
            Add<HelperController>(helper);

            // The tips panel (the quests part places the same one when it comes first).
            if (root.GetComponentInChildren<TipsManager>(true) == null)
            {
                var tips = Obj("Tips", root);
                var panel = Obj("TipPanel", tips.transform);
                var tipsUi = Add<TipsUIController>(tips, ("_panel", panel), ("_tipText", Label("TipText", panel.transform)));
                Add<TipsManager>(tips, ("UIContoller", tipsUi));
            }

            // The use button's controllers, which open the chest of the opening (unless the world part placed them).
            if (root.GetComponentInChildren<SmartUseController>(true) == null)
            {
                var use = Obj("UseController", root);
                var useMenu = Obj("SmartUseMenu", use.transform);
                var useUi = Add<SmartUseUIController>(useMenu, ("_backgroundsRoot", Obj("Backgrounds", useMenu.transform).transform),
                    ("_optionsRoot", Obj("Options", useMenu.transform).transform));
                Add<SmartUseController>(use, ("_uiController", useUi));
                Add<ScreenUseController>(use);
            }

            var effects = Obj("EffectsPanel", root);
            var slot = Engine.CreateAsset(() =>
            {
                var go = Obj("EffectSlot");
                var description = Obj("Description", go.transform).AddComponent<Text>();
                Add<DescriptionUIModule>(go, ("_description", description));
                return Add<SimpleUISlot>(go, ("_text", Label("Name", go.transform)), ("SlotImage", Add<Image>(Obj("Icon", go.transform))));
            });
            Add<EffectsUIController>(effects, ("_spawner", Add<SpawnerUIModule>(effects, ("_root", effects.transform), ("_prefab", slot))));

            var inventoryCamera = Obj("InventoryCamera", root);
            Add<InventoryCamera>(inventoryCamera, ("_camera", Add<Camera>(inventoryCamera)));
        }

        /// <summary>
        /// The opening: the staged character (a copy of the player prefab that GameScene's PlayerSpawn holds) lies at
        /// its root; it is to walk to the spot by the chest, look at the chest and open it.
        /// </summary>
        static void NewGameCutsceneScene()
        {
            var scene = Obj("NewGameCutscene");
            var spawn = PlayerSpawn.Instance;
            // The stage: a sand bank a metre high at the spawn point, so the character stands at the height of its marks.
            var stage = Obj("Stage", scene.transform);
            stage.tag = GroundTag;
            stage.transform.SetPositionAndRotation(spawn.transform.position, spawn.transform.rotation);
            Add<BoxCollider>(stage, ("center", new Vector3(0f, 0.5f, 2f)), ("size", new Vector3(12f, 1f, 12f)));
            var characterRoot = Obj("CharacterRoot", stage.transform).transform;
            characterRoot.localPosition = Vector3.up;
            var prefab = (GameObject)typeof(PlayerSpawn).GetField("_prefab", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(spawn);
            var character = Object.Instantiate(prefab, characterRoot.position, characterRoot.rotation);
            // Only a body: the equipment stays with the real player that replaces it.
            Object.DestroyImmediate(character.GetComponent<EquipController>());
            var controller = character.GetComponent<HumanoidController>();
            if (controller._bodyAim == null) controller._bodyAim = Add<AimIK>(character);

            // The chest lies 3.6 m ahead of the character, which is to crouch before it, within reach of its hand.
            var chestPos = Obj("ChestPlayerPos", stage.transform).transform;
            chestPos.localPosition = new Vector3(0f, 1f, 3f);
            var chest = Obj("Chest", stage.transform);
            chest.transform.localPosition = new Vector3(0f, 1f, 3.6f);
            Add<BoxCollider>(chest, ("center", new Vector3(0f, 0.4f, 0f)), ("size", new Vector3(1f, 0.8f, 0.6f)));
            var drop = Add<DropModule>(chest, ("_dropItems", new[] { new DropItem(12020001, "StoneAxe", 1, 1f), new DropItem(13000001, "Apple", 3, 1f) }));
            var loot = Add<DropInteractable>(chest, ("_entity", drop), ("InteractableList", Interactables));
            var lookTarget = Obj("LookTarget", chest.transform).transform;
            lookTarget.localPosition = new Vector3(0f, 0.8f, 0f);

            var fakeCanvas = Obj("FakeCanvas", scene.transform, false);
            var background = Add<Image>(Obj("Background", fakeCanvas.transform));

            Add<NewGameCutscene>(scene, ("character", character), ("characterRoot", characterRoot),
                ("Animator", character.GetComponentInChildren<Animator>()), ("HumanoidController", controller),
                ("_chestPlayerPos", chestPos), ("_lookTarget", lookTarget), ("_fakeChestWithLoot", loot),
                ("_fakeCanvas", fakeCanvas), ("_background", background));
        }

        /// <summary>The helper's screen: the message box with its three places and its close button, the highlight and the
        /// hand gestures.</summary>
        static void HelperInterfaceScene()
        {
            var canvas = Obj("HelperCanvas");
            var root = Obj("HelperRoot", canvas.transform, false);
            RectTransform Rect(string name, Transform parent)
            {
                var rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
                rect.SetParent(parent, false);
                return rect;
            }
            var box = Rect("MessageBox", root.transform);
            var highlight = Rect("Highlight", root.transform);
            var gestureRoot = Rect("Gesture", root.transform);
            var gestures = Add<GestureManager>(gestureRoot.gameObject, ("_tap", Obj("Tap", gestureRoot, false)),
                ("_hold", Obj("Hold", gestureRoot, false)), ("_swipe", Obj("Swipe", gestureRoot, false)));
            var ui = Add<HelperUIController>(canvas, ("_canvas", Add<Canvas>(canvas)), ("_root", root), ("_messageBox", box),
                ("_messageText", Label("MessageText", box)), ("_hintText", Label("HintText", box)),
                ("_optionalBlock", Obj("Block", root.transform, false)), ("_topPosition", Rect("Top", canvas.transform)),
                ("_centerPosition", Rect("Center", canvas.transform)), ("_bottomPosition", Rect("Bottom", canvas.transform)),
                ("HighlightBG", highlight), ("GestureRoot", gestureRoot), ("_gestures", gestures));
            // A tap on the message box closes a hint.
            Button("CloseButton", box, ui.HideMessage);
        }
    }
}
