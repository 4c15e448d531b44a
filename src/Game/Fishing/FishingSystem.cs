/*
 * Runs one fishing session as coroutines. StartFishing launches Fishing, which also starts a
 * 60-second limit timer. The loop then alternates a bite wait of random length with a short pull
 * window in which the pull button is enabled. Either a pull or the timer running out calls
 * EndFishing(true). EndFishing stops both coroutines through Break, reports the result and, on
 * success, adds one drop. IsActive holds only while the Fishing coroutine reference is set.
 */
using Game.Interaction.GameInteractables;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using Patterns.Portable.Singletons;
using Patterns.RangedFloat;
using Services.Analytics;
using Game.UI;
using Game.DataBase.Classes;
using static Patterns.Portable.Extensions.TransformExtensions;

namespace Game.Fishing
{
    public class FishingSystem : SingletonMono<FishingSystem>
    {
        public FishingUIController UiController;

        /// <summary>
        /// The event starts out with an analytics handler attached, so it is non-null unless that
        /// handler is removed.
        /// </summary>
        public static event System.Action OnStart = () =>
        {
            AnalyticsService.SendEvent("System", "Fishing", "Start");
        };

        public static event System.Action<bool> OnFinishFishing;
        public static event System.Action OnFishingBreak;

        [SerializeField]
        private RangedFloat _waitRange = new RangedFloat(10, 20);

        private float _fishingMaxTime = 60;

        private RangedFloat _pullTime = new RangedFloat(0.75f, 2f);

        public DropModule DropModule;

        public bool IsActive
        {
            get { return _fishing != null; }
        }

        IEnumerator _fishing;
        IEnumerator _waitForFish;
        IEnumerator _fishingEnd;
        IEnumerator _pull;
        public bool CanFishingStart()
        {
            return true;
        }

        public void StartFishing()
        {
            // A second call during a session is ignored.
            if (_fishing == null)
            {
                _fishing = Fishing();
                StartCoroutine(_fishing);
            }
        }

        protected void Start()
        {
            // The drop module is found on this object or created, then initialized with
            // FishingBalance so drops carry the "FishingSystem" source name.
            DropModule = gameObject.FindOrCreateComponent<DropModule>();
            DropModule.Initialize(new FishingBalance());
        }

        IEnumerator Fishing()
        {
            if (OnStart != null) { OnStart(); }
            if (_fishingEnd != null) { StopCoroutine(_fishingEnd); }
            _fishingEnd = WaitForFishingEnd();
            StartCoroutine(_fishingEnd);
            var controller = UiController.SetActiveController<FishingPullUIController>(true);
            // Break clears _fishing, which ends this loop and the waits that test IsActive.
            while (IsActive)
            {
                controller.SetInteractable(false);
                yield return WaitForFish();
                yield return Pull();
            }
        }

        IEnumerator WaitForFish()
        {
            GameUIManager.Instance.SetActiveController<FishingUIController>(true)
                .SetTitle("Wait for the bite.");
            // Drawn from _waitRange, which is constructed with 10 and 20. The wait counts down by
            // frame time, so a 12.5 s draw lasts about 750 frames at 60 fps.
            float pullRandom = _waitRange.RandomValue;
            while (pullRandom > 0 && IsActive)
            {
                yield return null;
                pullRandom -= Time.deltaTime;
            }
        }

        IEnumerator WaitForFishingEnd()
        {
            UiController.SetActiveController<FishingPullUIController>(true);
            UiController.SetTitle("Fishing will end automatically in a minute.");
            float pullRandom = _fishingMaxTime;
            while (pullRandom > 0 && IsActive)
            {
                yield return null;
                pullRandom -= Time.deltaTime;
            }
            // Running out of time ends the session with state true, the same result as a pull.
            EndFishing(true);
        }

        IEnumerator Pull()
        {
            // Replaces UiController with the controller that was just activated, and enables
            // pulling for a time drawn from _pullTime.
            UiController = GameUIManager.Instance.SetActiveController<FishingUIController>(true);
            var c = UiController.GetController<FishingPullUIController>();
            c.SetInteractable(true);
            float pullRandom = _pullTime.RandomValue;
            while (pullRandom > 0)
            {
                yield return null;
                pullRandom -= Time.deltaTime;
            }
            c.SetInteractable(false);
        }

        /// <summary>
        /// Break runs first, so the coroutines and UI are already stopped before the analytics
        /// event and the finish listeners fire. Only state true adds a drop.
        /// </summary>
        public void EndFishing(bool state)
        {
            Break();
            AnalyticsService.SendEvent("Game", "Fishing", state.ToString());
            if (OnFinishFishing != null) { OnFinishFishing(state); }
            if (state)
            {
                DropModule.AddSingleDrop();
            }
        }
        public void Break()
        {
            // Returns the UI to the game canvas, then stops and clears both coroutines, so
            // IsActive turns false and StartFishing can begin a new session.
            GameUIManager.Instance.SetActiveController<GameCanvasUIController>(true);
            if (OnFishingBreak != null) { OnFishingBreak(); }
            if (_fishing != null) { StopCoroutine(_fishing); _fishing = null; }
            if (_fishingEnd != null) { StopCoroutine(_fishingEnd); _fishingEnd = null; }
        }

        /// <summary>
        /// Drop source description for fishing loot, marked not usable and with InteractTime -1.
        /// </summary>
        public class FishingBalance : IDropBalance
        {
            public FishingBalance()
            {
                SourceName = "FishingSystem";
                IsUsable = false;
                InteractTime = -1;
            }

            public string SourceName { get; set; }
            public bool IsUsable { get; private set; }
            public float InteractTime { get; set; }
        }
    }
}
