/*
 * ShowMessage sets up each part from one HelperMessageData: the root, the block, the box anchor,
 * the highlight, the gesture and the hint. Last it sets the text, either typed out by a coroutine
 * or shown at once. HideMessage turns all of these off and stops any typing. Each step checks its
 * own serialized reference, so any of them may be left unassigned. Message and IsShowing follow
 * the last Show or Hide call.
 */
using System.Collections;
using HelperSystem.Data;
using SmartLocalization;
using UI.Gestures;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Helper
{
    /// <summary>
    /// The helper's screen: a message box placed by the message's position type, its localized
    /// text typed out at the message's speed, an optional highlight frame and hand gesture, and an
    /// optional block that stops touches on the game behind it.
    /// </summary>
    public class HelperUIController : MonoBehaviour
    {
        [SerializeField] private Canvas _canvas;
        [SerializeField] private GameObject _root;
        [SerializeField] private RectTransform _messageBox;
        [SerializeField] private Text _messageText;
        [SerializeField] private Text _hintText;
        [SerializeField] private GameObject _optionalBlock;

        [Header("Positions")]
        [SerializeField] private RectTransform _topPosition;
        [SerializeField] private RectTransform _centerPosition;
        [SerializeField] private RectTransform _bottomPosition;

        [Header("Highlight")]
        public RectTransform HighlightBG;
        public RectTransform GestureRoot;
        [SerializeField] private GestureManager _gestures;

        private Coroutine _typing;

        public bool IsShowing { get; private set; }

        public HelperMessageData Message { get; private set; }

        public void ShowMessage(HelperMessageData data, bool activateOptionalBlock)
        {
            // Null data leaves whatever message was already showing untouched.
            if (data == null)
            {
                Debug.LogWarning("[HelperUIController] No message data");
                return;
            }

            Message = data;
            IsShowing = true;
            if (_root) _root.SetActive(true);
            if (_optionalBlock) _optionalBlock.SetActive(activateOptionalBlock);

            // Position types other than Top and Bottom use the center anchor. The box moves to the
            // anchor's world position, and a missing anchor leaves it where it was.
            var anchor = GetPosition(data.PositionID);
            if (_messageBox && anchor)
            {
                _messageBox.position = anchor.position;
            }

            if (HighlightBG)
            {
                HighlightBG.gameObject.SetActive(data.IsHighlightActive);
                // Offset and scale are written even when the highlight is off; the scale's z is
                // kept at 1.
                HighlightBG.anchoredPosition = data.HighlightOffset;
                HighlightBG.localScale = new Vector3(data.HighlightScale.x, data.HighlightScale.y, 1f);
            }

            if (GestureRoot)
            {
                // The root follows the flag directly, while the GestureManager either shows the
                // chosen gesture or hides all of its children.
                GestureRoot.gameObject.SetActive(data.IsGestureActive);
            }
            if (_gestures)
            {
                if (data.IsGestureActive)
                    _gestures.Show(data.Gesture, data.GestureOffset);
                else
                    _gestures.Hide();
            }

            if (_hintText)
            {
                _hintText.text = data.Hint;
            }

            // Any coroutine still typing the previous message is stopped first, so two coroutines
            // never write the same text.
            if (_typing != null)
            {
                StopCoroutine(_typing);
                _typing = null;
            }
            var text = Localize(data.LocalizationKey);
            if (_messageText)
            {
                // StartCoroutine cannot run on an inactive object. So when this object is
                // disabled, or the speed is zero or below, the full text appears at once.
                if (data.TypingSpeed > 0 && isActiveAndEnabled)
                    _typing = StartCoroutine(Type(text, data.TypingSpeed));
                else
                    _messageText.text = text;
            }
        }

        public void HideMessage()
        {
            if (_typing != null)
            {
                StopCoroutine(_typing);
                _typing = null;
            }
            IsShowing = false;
            Message = null;
            if (_root) _root.SetActive(false);
            if (_optionalBlock) _optionalBlock.SetActive(false);
            if (HighlightBG) HighlightBG.gameObject.SetActive(false);
            if (GestureRoot) GestureRoot.gameObject.SetActive(false);
            if (_gestures) _gestures.Hide();
        }

        public void SetCanvasOrder(int order)
        {
            if (_canvas)
            {
                // overrideSorting makes the canvas use its own sortingOrder instead of inheriting
                // its parent's.
                _canvas.overrideSorting = true;
                _canvas.sortingOrder = order;
            }
        }

        private RectTransform GetPosition(HelperUIPositionType position)
        {
            switch (position)
            {
                case HelperUIPositionType.Top:
                    return _topPosition;
                case HelperUIPositionType.Bottom:
                    return _bottomPosition;
                default:
                    return _centerPosition;
            }
        }

        private static string Localize(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }
            var value = LanguageManager.Instance != null ? LanguageManager.Instance.GetTextValue(key) : null;
            // If LanguageManager is missing or the translation is empty, the key itself is shown;
            // a null or empty key gives empty text.
            return string.IsNullOrEmpty(value) ? key : value;
        }

        /// <summary>
        /// Shows the text one character more every 1 / speed seconds.
        /// </summary>
        private IEnumerator Type(string text, float charactersPerSecond)
        {
            _messageText.text = string.Empty;
            float shown = 0;
            while (shown < text.Length)
            {
                // Unscaled time keeps typing going while the time scale is 0. Casting to int drops
                // the fraction. For example, 20 characters per second at 0.05 s frames adds one
                // character per frame, and a count of 2.7 shows 2 characters.
                shown += charactersPerSecond * Time.unscaledDeltaTime;
                _messageText.text = text.Substring(0, Mathf.Min(text.Length, (int)shown));
                yield return null;
            }
            // An empty text skips the loop and lands here at once. Clearing _typing lets a later
            // Show or Hide skip stopping a coroutine that has already finished.
            _messageText.text = text;
            _typing = null;
        }
    }
}
