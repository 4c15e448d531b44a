// Quests: in GameScene the Zenject context with the game scene and quest installers, the reporters of game and UI
// events and the quest button with its notification; the "QuestPanel" scene that QuestInstaller
// loads additively (its context under GameScene's, the quest window, its list and details) and the list row prefab.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Systems.QuestSystem;
using Systems.QuestSystem.UI;
using Systems.QuestSystem.Zenject.Installers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        const string QuestContract = "GameScene";
        static GameObject _questRowPrefab;

        static partial void RegisterQuests()
        {
            _questRowPrefab = Engine.CreateAsset(QuestRow);
            SceneManager.Register("QuestPanel", QuestPanelScene);
        }

        static partial void AddQuests(Transform root)
        {
            var context = Obj("QuestContext", root);
            var sceneContext = Add<SceneContext>(context);
            sceneContext.ContractNames.Add(QuestContract);
            // Zenject runs a SceneContext's installers in list order, so GameSceneInstaller, with
            // its _installSave flag set, installs its bindings before QuestInstaller installs its
            // own.
            sceneContext.Installers.Add(Add<GameSceneInstaller>(context, ("_installSave", true)));
            sceneContext.Installers.Add(Add<QuestInstaller>(context));

            var events = Obj("QuestEvents", root);
            Add<QuestEventsReporter>(events);
            Add<QuestUIReporter>(events);

            var hud = Obj("QuestHUD", root).transform;
            var newInfo = Obj("NewInfo", hud).AddComponent<Image>();
            // The new-info marker starts disabled, so nothing is flagged on the HUD until the
            // notification component turns it on.
            newInfo.enabled = false;
            var notification = Add<QuestUINotification>(hud.gameObject, ("_newInfoImage", newInfo));
            var button = Add<QuestButton>(Obj("QuestButton", hud));
            // ReportsMenu adds its listener first, so a click reports the "Quest" menu, then opens
            // the quest UI and hides the notification, in that order.
            ReportsMenu(button.gameObject.AddComponent<Button>(), "Quest").onClick.AddListener(() => { button.BtnShowUI(); notification.HideBtn(); });
        }

        /// <summary>A HUD menu button's onClick also reports its menu to the quests (QuestUIReporter: "OpenMenu" + name).</summary>
        static Button ReportsMenu(Button button, string menu)
        {
            // The reporter is looked up on each click rather than when the button is built, so the
            // listener does not hold a reference taken at build time.
            button.onClick.AddListener(() => UnityEngine.Object.FindObjectOfType<QuestUIReporter>().ReportUIEvent(menu));
            return button;
        }

        /// <summary>The quest window scene: its SceneContext sees GameScene's bindings and binds the details panel.</summary>
        static void QuestPanelScene()
        {
            var context = Obj("QuestPanelContext");
            var sceneContext = Add<SceneContext>(context);
            // Naming GameScene's contract as a parent lets this additively loaded scene's
            // container resolve the bindings installed by the GameScene context from AddQuests.
            sceneContext.ParentContractNames.Add(QuestContract);
            // The row prefab is the one RegisterQuests built, so RegisterQuests must run before
            // this scene is built, or the installer receives a null prototype.
            sceneContext.Installers.Add(Add<QuestUIInstaller>(context, ("_questViewPrototype", _questRowPrefab)));
            var binding = Add<ZenjectBinding>(context);

            var canvas = Obj("QuestCanvas");
            // The window is built inactive and appears only when the proxy sets its state; the
            // close button sets it back to false.
            var window = Obj("QuestWindow", canvas.transform, active: false);
            var proxy = Add<QuestUIProxy>(canvas, ("_questRoot", window));
            Button("CloseButton", window.transform, () => proxy.SetWindowState(false));

            var list = Obj("QuestList", window.transform);
            var controller = Add<QuestUIController>(list, ("_questViewsContent", Obj("Content", list.transform).transform));
            // Each tab passes its TabType value as an int to the controller, which rebuilds the
            // list's Content children for that tab.
            Button("ActiveTab", window.transform, () => controller.SetContent((int)TabType.Active));
            Button("CompletedTab", window.transform, () => controller.SetContent((int)TabType.Completed));

            var info = Obj("QuestInfo", window.transform);
            var enabled = Obj("Details", info.transform);
            // "NoQuest" and "Details" are siblings under QuestInfo, and both are handed to
            // QuestUIInfo as its disabled and enabled content.
            var disabled = Obj("NoQuest", info.transform);
            Label("Text", disabled.transform, "No quests");
            var conditions = Obj("Conditions", enabled.transform).transform;
            var rewards = Obj("Rewards", enabled.transform).transform;
            // Enumerable.Range(1, 3) yields 1, 2 and 3, so there are three condition slots,
            // Condition1 to Condition3, and three reward slots, Reward1 to Reward3.
            var infoView = Add<QuestUIInfo>(info,
                ("_questName", Label("Name", enabled.transform)), ("_questInfo", Label("Phrase", enabled.transform)),
                ("_conditionRoot", conditions), ("_conditionSlots", Enumerable.Range(1, 3).Select(i => QuestSlot("Condition" + i, conditions)).ToArray()),
                ("_rewardRoot", rewards), ("_rewardSlots", Enumerable.Range(1, 3).Select(i => QuestSlot("Reward" + i, rewards)).ToArray()),
                ("_enabledContent", enabled), ("_disabledContent", disabled));
            // The reward button is set after QuestUIInfo exists, because its click handler is that
            // component's BtnApplyReward.
            Set(infoView, "_rewardButton", Button("RewardButton", enabled.transform, infoView.BtnApplyReward));
            // Listing infoView in the ZenjectBinding exposes the details panel to this scene's
            // container.
            Set(binding, "_components", new Component[] { infoView });
        }

        static QuestInfoSlot QuestSlot(string name, Transform parent)
        {
            var slot = Obj(name, parent);
            return Add<QuestInfoSlot>(slot, ("_image", slot.AddComponent<Image>()), ("_countText", Label("Count", slot.transform)));
        }

        /// <summary>One row of the quest list: title, progress bar and a marker per state.</summary>
        static GameObject QuestRow()
        {
            var row = Obj("QuestRow");
            // StateContainer is a non-public nested type, so it is found by reflection, and the
            // list is built as List<StateContainer> with MakeGenericType so that its type matches
            // the _states field.
            var stateType = typeof(QuestUIView).GetNestedType("StateContainer", System.Reflection.BindingFlags.NonPublic);
            var states = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(stateType));
            // One container is built per QuestState value, each with a hidden label; a state
            // named, say, Active gets a marker "StateActive" showing "Active".
            foreach (QuestState state in Enum.GetValues(typeof(QuestState)))
            {
                // Passing true allows a non-public parameterless constructor.
                var container = Activator.CreateInstance(stateType, true);
                Set(container, "CurrentState", state);
                var marker = Label("State" + state, row.transform, state.ToString()).gameObject;
                marker.SetActive(false);
                Set(container, "_activeObjects", new[] { marker });
                states.Add(container);
            }
            Add<QuestUIView>(row, ("_headerLabel", Label("Title", row.transform)),
                ("_progressBars", new[] { Slider("Progress", row.transform) }), ("_states", states));
            return row;
        }
    }
}
