// The island's objects that are gathered and used: trees, a rock and bushes (EnvironmentObject, named as their
// SourceBalance rows), a farm plot, a sleeping bag, a healing spring and a door in GameScene; the overlay that fades
// the screen; the item-transfer panel beside the inventory (seeds to a plot); and the use controllers with the radial
// use menu.
using System.Collections.Generic;
using Game;
using Game.Environment;
using Game.Environment.Effector;
using Game.Interaction;
using Game.Interaction.GameInteractables;
using Game.UI;
using Game.Use;
using Patterns.Portable.GameConditions;
using Patterns.Portable.UI.UIController;
using Patterns.Portable.UI.UISlot;
using Patterns.Portable.UI.UISlot.Modules.uGUI;
using Patterns.SaveSystems;
using SciptableObjects.PowerupEffects.Complete;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The scene the objects' ConstantInstanceID keys name (their saved state is "GameScene" + id).</summary>
        const string WorldScene = "GameScene";

        /// <summary>The radial menu's option: a button, and the text that names the use.</summary>
        static SimpleUISlot UseOptionPrefab;
        static Text UseOptionTextPrefab;

        static partial void RegisterWorld()
        {
            // UI elements, on RectTransforms as the radial menu lays them out.
            UseOptionPrefab = Engine.CreateAsset(() => Add<SimpleUISlot>(Add<Button>(Add<RectTransform>(Obj("UseOption")).gameObject).gameObject));
            UseOptionTextPrefab = Engine.CreateAsset(() => Add<Text>(Add<RectTransform>(Obj("UseOptionText")).gameObject));
            // The sack that spills what does not fit is picked up like any interactable near the player.
            var sack = Resources.Load<GameObject>("Items/Sack");
            if (sack != null)
                foreach (var interactable in sack.GetComponents<InteractableModule>())
                    if (interactable.InteractableList == null) interactable.InteractableList = Interactables;
        }

        static partial void AddWorld(Transform root)
        {
            var environment = Obj("Environment", root).transform;
            Harvestable("Tree", environment, new Vector3(1, 0, 15), 1001, new Vector3(1, 6, 1));
            Harvestable("Rock", environment, new Vector3(-3, 0, 15), 1002, new Vector3(1.5f, 1.5f, 1.5f));
            Harvestable("Bush", environment, new Vector3(1.6f, 0, 13), 1003, null);
            Harvestable("Bush (1)", environment, new Vector3(0.3f, 0, 13), 1004, null);

            // A farm plot: seeds given from the inventory grow for an hour, then the crop is gathered.
            var plot = Obj("FarmPlot", environment);
            plot.transform.position = new Vector3(-7, 0, 13);
            Add<ConstantInstanceID>(plot, ("_handlerId", 2001), ("_scene", WorldScene));
            Add<OutlineEffector>(plot);
            Add<DestroyableObject>(plot);
            // Its uses (plant, gather the crop) are offered together by its manager, in the radial menu.
            Add<FarmInteractable>(plot);
            Add<DropInteractable>(plot);
            Add<InteractableManagerModule>(plot, ("InteractableList", Interactables));
            Add<FarmModule>(plot);

            // A sleeping bag: sleeping sets the respawn point and passes the night as far as the stats allow.
            var bag = Obj("SleepingBag", environment);
            bag.transform.position = new Vector3(-11, 0, 13);
            Add<OutlineEffector>(bag);
            Add<DestroyableObject>(bag);
            Add<SleepingPlaceInteractable>(bag, ("InteractableList", Interactables));
            Add<SleepingPlaceModule>(bag);

            // A healing spring: walking into it heals the player over a few seconds.
            var spring = Obj("HealingSpring", environment);
            spring.transform.position = new Vector3(-15, 0, 13);
            Add<Rigidbody>(spring, ("isKinematic", true));
            // Its volume is at body height, above the ground's colliders, so only what stands in it enters.
            Add<BoxCollider>(spring, ("size", new Vector3(2, 1.6f, 2)), ("center", new Vector3(0, 2, 0)), ("isTrigger", true));
            var heal = ScriptableObject.CreateInstance<ContinuousHealEffect>();
            heal.name = "HealUp";
            Set(heal, "_totalHeal", 60f);
            Set(heal, "_time", 3f);
            Add<EffectApplier>(spring, ("_effect", heal), ("_condition", Add<TriggerCondition>(spring)));

            // The use controllers: a timed use with its progress, and the radial menu of an object's uses.
            var use = Obj("UseController", root);
            // Its buttons and their labels stand on circles, so the stick's direction picks an option.
            var menu = Obj("SmartUseMenu", use.transform);
            var useUi = Add<SmartUseUIController>(menu, ("_backgroundsRoot", Add<Patterns.RadialLayoutGroup>(Obj("Backgrounds", menu.transform)).transform),
                ("_optionsRoot", Add<Patterns.RadialLayoutGroup>(Obj("Options", menu.transform)).transform), ("_backgroundPrefab", UseOptionPrefab),
                ("_optionPrefab", UseOptionTextPrefab));
            Add<SmartUseController>(use, ("_uiController", useUi));
            Add<ScreenUseController>(use);

            // The overlay over the HUD: the sleep's fade and the flash of damage.
            var uiManager = root.GetComponentInChildren<GameUIManager>(true) ?? Add<GameUIManager>(Obj("GameUI", root));
            var gameCanvas = uiManager.GetComponentInChildren<GameCanvasUIController>(true)
                ?? Add<GameCanvasUIController>(Obj("GameCanvas", uiManager.transform));
            var overlay = Obj("Overlay", gameCanvas.transform);
            var fade = Add<Image>(Obj("Fade", overlay.transform, false));
            var damage = Add<Image>(Obj("DamageFlash", overlay.transform));
            damage.enabled = false;
            Add<OverlayManager>(overlay, ("FadeImage", fade), ("DamageImage", damage),
                ("_color1", new Color(1, 0, 0, 0.5f)), ("_color2", Color.clear));

            // The item-transfer panel beside the inventory grid: a slot dropped on its receiver slot gives the item.
            var inventoryMenu = root.GetComponentInChildren<InventoryMenuUIController>(true);
            if (inventoryMenu != null)
            {
                var panel = Obj("ItemTransfer", inventoryMenu.transform, false);
                var transfer = Add<ItemTransferUIController>(panel, ("_icon", Add<Image>(Obj("ReciverIcon", panel.transform))));
                var slot = Add<SimpleUISlot>(Obj("ReciverSlot", panel.transform));
                Add<DropUIModule>(slot.gameObject).SetHandler(transfer);
                Label("Hint", panel.transform, "Drop an item here");
                var list = (List<UIController>)typeof(UIControllerParent)
                    .GetField("_uiControllers", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(inventoryMenu);
                if (list.Count > 0) list.Add(transfer);
            }
        }

        /// <summary>A tree, rock or bush: an EnvironmentObject named as its SourceBalance row, with its respawn id; struck
        /// ones (a collider size) take hits, the others are gathered by use.</summary>
        static GameObject Harvestable(string name, Transform parent, Vector3 position, int id, Vector3? size)
        {
            var go = Obj(name, parent);
            go.transform.position = position;
            Add<ConstantInstanceID>(go, ("_handlerId", id), ("_scene", WorldScene));
            Add<DissolveEffector>(go, ("_renderers", new Renderer[0]));
            if (size.HasValue)
                Add<BoxCollider>(go, ("size", size.Value), ("center", new Vector3(0, size.Value.y / 2, 0)));
            else
            {
                Add<OutlineEffector>(go);
                Add<DropInteractable>(go, ("InteractableList", Interactables));
            }
            Add<EnvironmentObject>(go);
            return go;
        }
    }
}
