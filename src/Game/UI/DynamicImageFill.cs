using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// A fill bar: the main image jumps to the new amount and an optional trail image follows it at
    /// a fixed speed, so a change stays visible for a moment.
    /// </summary>
    public class DynamicImageFill : MonoBehaviour
    {
        public Image MainImage;
        [SerializeField] private Image _trailImage;
        [SerializeField] private float _trailSpeed = 0.5f;

        public float Fill { get; private set; }

        public void SetFill(float amount)
        {
            Fill = Mathf.Clamp01(amount);
            if (MainImage)
            {
                MainImage.fillAmount = Fill;
            }
        }

        private void Update()
        {
            if (_trailImage && !Mathf.Approximately(_trailImage.fillAmount, Fill))
            {
                _trailImage.fillAmount = Mathf.MoveTowards(_trailImage.fillAmount, Fill, _trailSpeed * Time.deltaTime);
            }
        }
    }
}
