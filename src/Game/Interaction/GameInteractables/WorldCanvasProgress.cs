/*
 * Puts a pooled world-space progress canvas under this object and drives its fill and text.
 * Initialize must run before either Progress overload, since both use the canvas it stores, while
 * SetActive does nothing until then.
 */
using Patterns.Interfaces;
using Patterns.Portable.Singletons;
using Systems.Pool;
using UnityEngine;

namespace Game.Interaction.GameInteractables
{
    public class WorldCanvasProgress : MonoBehaviour, IInitializable, IActivatable
    {
        [SerializeField]
        GameObject _canvasPrefab;
        public GameObject CanvasPrefab
        {
            get
            {
                // Falls back to the SimpleWorldCanvas resource when no prefab is assigned and
                // keeps it, so the load happens once.
                if (_canvasPrefab == null)
                {
                    _canvasPrefab = Resources.Load<GameObject>("SimpleWorldCanvas");
                }
                return _canvasPrefab;
            }
        }
        public bool IsInitialized { get; protected set; }
        public SimpleWorldCanvas _gameCanvas;

        public void Initialize()
        {
            IsInitialized = true;
            var canvas = SmartPool.Instance.Spawn(CanvasPrefab, transform.position, Quaternion.identity);
            canvas.transform.SetParent(transform);
            _gameCanvas = canvas.GetComponent<SimpleWorldCanvas>();
            _gameCanvas.Initialize(Camera.main);
        }

        public void SetActive(bool state)
        {
            if (_gameCanvas)
            {
                _gameCanvas.gameObject.SetActive(state);
            }
        }

        public void Progress(float percents)
        {
            _gameCanvas.SetFill(percents);
        }

        public void Progress(System.TimeSpan span, float totalTime)
        {
            // Rebuilding the span from whole days, hours, minutes and seconds drops fractions, so
            // 30.7 s prints as 00:00:30.
            _gameCanvas.SetText(new System.TimeSpan(span.Days, span.Hours, span.Minutes, span.Seconds).ToString());
            // Fill grows as span shrinks: 30 s left of 120 gives 1 - 30/120 = 0.75.
            _gameCanvas.SetFill(1 - (float)span.TotalSeconds / totalTime);
        }
    }
}
