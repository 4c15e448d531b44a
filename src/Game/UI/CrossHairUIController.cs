using Patterns.Portable.UI.UIController;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// The crosshair of the game HUD: attacks aim along the ray from the main camera through the
    /// crosshair, and the marker shows the creature under it on the screen.
    /// </summary>
    public class CrossHairUIController : UIController
    {
        private static CrossHairUIController _instance;

        /// <summary>
        /// The crosshair image; its position is a screen point (overlay canvas). Without one the
        /// crosshair is the screen centre.
        /// </summary>
        [SerializeField]
        private RectTransform _crossHair;

        /// <summary>
        /// The target marker, placed over the creature under the crosshair and hidden otherwise.
        /// </summary>
        [SerializeField]
        private RectTransform _target;

        private Ray _lastRay = new Ray(Vector3.zero, Vector3.forward);

        public static CrossHairUIController Instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<CrossHairUIController>();
                return _instance;
            }
        }

        public static bool HasInstance
        {
            get { return Instance != null; }
        }

        /// <summary>
        /// Ray from the main camera through the crosshair; the last one computed while no main
        /// camera exists.
        /// </summary>
        public Ray attackRay
        {
            get
            {
                var cam = Camera.main;
                if (cam != null)
                {
                    _lastRay = _crossHair != null
                        ? cam.ScreenPointToRay(_crossHair.position)
                        : cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
                }
                return _lastRay;
            }
        }

        protected virtual void Awake()
        {
            if (_instance == null)
                _instance = this;
            Clear();
        }

        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(_instance, this))
                _instance = null;
        }

        /// <summary>
        /// Shows the marker over a world point; a point behind the camera hides it.
        /// </summary>
        public void UpdateTarget(Vector3 worldPoint)
        {
            if (_target == null)
                return;
            var cam = Camera.main;
            if (cam == null)
            {
                Clear();
                return;
            }
            var screenPoint = cam.WorldToScreenPoint(worldPoint);
            if (screenPoint.z < 0f)
            {
                Clear();
                return;
            }
            _target.position = new Vector3(screenPoint.x, screenPoint.y, 0f);
            if (!_target.gameObject.activeSelf)
                _target.gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides the target marker.
        /// </summary>
        public void Clear()
        {
            if (_target != null && _target.gameObject.activeSelf)
                _target.gameObject.SetActive(false);
        }
    }
}
