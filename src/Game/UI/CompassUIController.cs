/*
 * Turns the player's heading into a horizontal slide of this compass strip. Each player update
 * event reads the yaw, folds it into a signed range, and moves the strip's local X against it,
 * keeping the Y and Z it had at start.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Player;
using Game.Constants;

namespace Game.UI
{
    public class CompassUIController : MonoBehaviour
    {
        private Transform targetTransform;
        private RectTransform links;

        private Vector3 defaultPosition;
        [SerializeField]
        private Vector3 offset;
        [SerializeField]
        private float multiplier = 1.6f;
        // Use this for initialization
        void Start()
        {
            links = GetComponent<RectTransform>();
            defaultPosition = links.localPosition;
        }

        void OnEnable()
        {
            PlayerObject.OnPlayerUpdate += PlayerUpdate;
        }
        void OnDisable()
        {
            PlayerObject.OnPlayerUpdate -= PlayerUpdate;
        }

        void PlayerUpdate()
        {
            // The first event after enabling only caches the transform and returns, so the strip
            // stays still for that one update.
            if (targetTransform == null)
            {
                targetTransform = PlayerObject.Instance.Input._controller._targetManager._targetRoot;
                return;
            }
            var y = PlayerObject.Instance.Input._controller._targetManager._targetRoot.eulerAngles.y + offset.y;
            // Folds yaw plus offset into a signed range. For example, a yaw of 270 with no offset
            // gives -90, so X becomes 90 × 1.6 = 144.
            if (y > 180f)
            {
                y = y - 360;
            }
            defaultPosition.x = -y * multiplier;
            links.localPosition = defaultPosition;
        }
    }
}
