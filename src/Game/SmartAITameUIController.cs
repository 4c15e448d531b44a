/*
 * Shows health and hunger as the fill of two images on a canvas bound to the given camera; Init
 * sets all three, and each setter updates one bar.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class SmartAITameUIController : MonoBehaviour
    {
        [SerializeField]
        private Canvas _canvas;
        [SerializeField]
        private Image _healthImage;
        [SerializeField]
        private Image _hungerImage;

        public void Init(Camera camera, float Health, float Hunger)
        {
            _canvas.worldCamera = camera;
            // Unity clamps fillAmount to 0..1, so values are expected as fractions.
            _hungerImage.fillAmount = Hunger;
            _healthImage.fillAmount = Health;
        }

        public void SetHunger(float Hunger)
        {
            _hungerImage.fillAmount = Hunger;
        }

        public void SetHealth(float Health)
        {
            _healthImage.fillAmount = Health;
        }
    }
}
