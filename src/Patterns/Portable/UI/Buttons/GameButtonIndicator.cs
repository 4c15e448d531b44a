using UnityEngine;
using UnityEngine.UI;

namespace Patterns.Portable.UI.Buttons
{
    /// <summary>
    /// A badge on a button showing a short text such as a count; null or empty hides it.
    /// </summary>
    public class GameButtonIndicator : MonoBehaviour
    {
        [SerializeField] private GameObject _badge;
        [SerializeField] private Text _text;

        public void Indicate(string text)
        {
            var visible = !string.IsNullOrEmpty(text);
            if (_badge) _badge.SetActive(visible);
            if (_text)
            {
                _text.enabled = visible;
                _text.text = text;
            }
        }
    }
}
