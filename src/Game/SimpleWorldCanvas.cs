/*
 * Binds a camera to a canvas through Initialize, then lets callers update a fill bar and a text
 * label independently.
 */
using Patterns.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class SimpleWorldCanvas : MonoBehaviour,IInitializable<Camera>
    {
        [SerializeField]
        Canvas _canvas;
        [SerializeField]
        Image _fillImage;
        [SerializeField]
        Text _text;



        /// <summary>
        /// Image.fillAmount takes a fraction from 0 to 1 despite the parameter name, so 0.5 fills
        /// half the bar.
        /// </summary>
        public void SetFill(float percents)
        {
            _fillImage.fillAmount= percents;
        }

        public void SetText(string data)
        {
            _text.text = data;
        }

        public void Initialize(Camera data)
        {
            _canvas.worldCamera = data;
        }
    }
}
