/*
 * Shows a stamina bar that appears whenever UpdatePercents reports a value and hides once
 * cooldownTime has passed since the last report. While the component is enabled, PlayerUpdate runs
 * on each player update event and makes that check. StartDrowFailIndication flashes tintImage to
 * _lowColor and fades it back.
 */
using Patterns.Portable.UI.UISlot.Modules;
using Game.Player;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class StaminaUIController : MonoBehaviour
    {
        [SerializeField]
        private DynamicImageFill _dynamicImage;

        [SerializeField]
        private GameObject _panel;

        public Image tintImage;

        public Color _lowColor = (Color.red + Color.black) / 2f;
        public Color _defaultColor = Color.black / 2f;

        /// <summary>
        /// Starting at float.MinValue keeps the panel hidden until the first report, since any
        /// Time.time is past it.
        /// </summary>
        private float timer = float.MinValue;
        float cooldownTime = 3f;
        
        public void OnEnable()
        {
            PlayerObject.OnPlayerUpdate += PlayerUpdate;
        }

        public void OnDisable()
        {
            PlayerObject.OnPlayerUpdate -= PlayerUpdate;
        }
        public void PlayerUpdate()
        {
            // A report at t = 10 keeps the panel shown until Time.time passes 13.
            if (Time.time > timer + cooldownTime)
            {
                _panel.SetActive(false);
            }
            else
            {
                _panel.SetActive(true);
            }
        }

        public void UpdatePercents(float value)
        {
            timer = Time.time;
            
            if (_dynamicImage)
            {
                _dynamicImage.SetFill(value);
            }
        }

        public void StartDrowFailIndication()
        {
            if (!tintImage)
            {
                return;
            }

            // The zero-duration fade sets the low colour at once. The next call then fades to the
            // default over one second, ignoring time scale.
            tintImage.CrossFadeColor(_lowColor, 0, true, true);
            tintImage.CrossFadeColor(_defaultColor, 1, true, true);
        }



	}
}
