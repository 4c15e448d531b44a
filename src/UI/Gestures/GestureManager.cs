/*
 * Show records the type as Current, activates the child for that type, turns the other two off and
 * moves the active child to the offset in its parent's local space. Hide shows None, which matches
 * no child and so switches all three off. A child left unassigned is skipped.
 */
using UnityEngine;

namespace UI.Gestures
{
    /// <summary>
    /// Shows one hand gesture animation (a child object per gesture type) at an offset from its
    /// root.
    /// </summary>
    public class GestureManager : MonoBehaviour
    {
        public enum GestureType
        {
            None,
            Tap,
            Hold,
            Swipe
        }

        [SerializeField] private GameObject _tap;
        [SerializeField] private GameObject _hold;
        [SerializeField] private GameObject _swipe;

        public GestureType Current { get; private set; }

        public void Show(GestureType type, Vector2 offset)
        {
            Current = type;
            SetActive(_tap, type == GestureType.Tap, offset);
            SetActive(_hold, type == GestureType.Hold, offset);
            SetActive(_swipe, type == GestureType.Swipe, offset);
        }

        public void Hide()
        {
            Show(GestureType.None, Vector2.zero);
        }

        private static void SetActive(GameObject gesture, bool state, Vector2 offset)
        {
            if (gesture == null)
            {
                return;
            }
            gesture.SetActive(state);
            if (state)
            {
                // Only x and y come from the offset; z is always set to 0.
                gesture.transform.localPosition = new Vector3(offset.x, offset.y, 0f);
            }
        }
    }
}
