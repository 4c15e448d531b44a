/*
 * A "Sleep" interaction and the module that runs it. The module joins a ComponentsManagerBase if
 * it has no owner yet, registers its InteractableModule components and ensures a
 * SleepingPlaceInteractable; Execute then starts the Sleep coroutine, which fades the screen to
 * black, moves the respawn point to the player, advances the day cycle and fades back. While the
 * coroutine runs, _sleep is non-null and the Sleep option is hidden.
 */
using Game.Environment;
using Game.GameOver;
using Game.Player;
using Patterns.Modularity;
using Patterns.Portable.SimpleStateMachine;
using Patterns.Portable.Singletons;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Interaction.GameInteractables
{
    public class SleepingPlaceInteractable : InteractableObject<SleepingPlaceModule>
    {
        public override string MenuName => "Sleep";

        public override bool IsActive => gameObject.activeInHierarchy && Entity._sleep == null;

        public override float InteractTime => .25f;

        public override void Use()
        {
            Entity.Execute();
        }
        public override void OnEnable()
        {
            base.OnEnable();
            Patterns.Base.SetLayerRecursive(gameObject, 29);
        }
    }

    public class SleepingPlaceModule : LogicComponentManager<MonoModule<MonoBehaviour>, DestroyableObject>, IExecutable
    {
        protected virtual void Start()
        {
            if (Entity == null)
            {
                ComponentsManagerBase componentsManager = GetComponent<ComponentsManagerBase>();
                if (componentsManager != null) componentsManager.Register(this);
            }

            Initialize(GetComponent<DestroyableObject>());
        }

        public override void Initialize(MonoBehaviour data)
        {
            base.Initialize(data);
            InteractableModule[] component = GetComponents<InteractableModule>();
            foreach (InteractableModule sub in component) Register(sub);

            FirstOrCreate<SleepingPlaceInteractable>().Initialize(this);

        }

        internal IEnumerator _sleep;
        public static event System.Action OnSleep;
        private IEnumerator Sleep()
        {
            OverlayManager.Instance.FadeImage.gameObject.SetActive(true);
            // CrossFadeColor tints the CanvasRenderer on top of Graphic.color: the tint is cleared
            // instantly, then faded to black over one second, so the black image fades in from
            // transparent.
            OverlayManager.Instance.FadeImage.color = Color.black;
            OverlayManager.Instance.FadeImage.CrossFadeColor(Color.clear, 0, false, false);
            OverlayManager.Instance.FadeImage.CrossFadeColor(Color.black, 1, false, false);
            yield return new WaitForSeconds(1f);
            SetSpawnPoint();
            // Requests a quarter of the day cycle's MaxValue, e.g. 6 of 24, and adds whatever
            // ProgressStats returns without clamping to the cycle's range.
            float possibleTime = PlayerObject.Instance.Metrics.ProgressStats(DayCycleManager.Instance.DayCycle.MaxValue * .25f);
            DayCycleManager.Instance.DayCycle.AddUnclamped(possibleTime);
            OverlayManager.Instance.FadeImage.CrossFadeColor(Color.clear, 1, false, false);
            yield return new WaitForSeconds(1f);
            OverlayManager.Instance.FadeImage.gameObject.SetActive(false);
            _sleep = null;
            yield break;
        }

        public void Execute()
        {
            // Stored before starting so IsActive hides the option at once; OnSleep fires at the
            // start, not when the fade ends.
            _sleep = Sleep();
            StartCoroutine(_sleep);
            OnSleep?.Invoke();
        }

        public void SetSpawnPoint()
        {
            GameOverManager.Instance.SetRespawnPosition(PlayerObject.Instance.transform.position);
        }
    }
}
