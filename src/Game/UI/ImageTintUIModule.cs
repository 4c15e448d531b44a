using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// Tints an image (e.g. a control button) to show that it is on or off.
    /// </summary>
    public class ImageTintUIModule : MonoBehaviour
    {
        [SerializeField] private Image _image;
        public Color NormalColor = Color.white;
        public Color TintColor = Color.grey;

        public void Tint(bool state)
        {
            if (_image == null)
            {
                _image = GetComponent<Image>();
            }
            if (_image)
            {
                _image.color = state ? TintColor : NormalColor;
            }
        }
    }
}
