/*
 * Draws the player's level as a text label, a progress fill and an optional bonus fill, all from
 * the fractional level carried by PlayerLevelManager.OnLevelUpdate. On enable, and after a load
 * finishes, it asks the manager to raise that event again, so the display fills in without waiting
 * for an experience gain.
 */
using UnityEngine;

using Game.Character;
using Game.DataBase;
using Game.DataBase.Classes;
using SciptableObjects.PowerupEffects.Complete;
using Patterns.Portable.Singletons;
using SciptableObjects.PowerupEffects;
using UnityEngine.UI;

namespace Game.UI.Player
{
    public class PlayerLevelUIController : MonoBehaviour
    {
        [SerializeField] private Image _fillImage;
        [SerializeField] private Image _bonusImage;
        [SerializeField] private Text _levelText;

        public const string LEVEL_LOCALIZATION_KEY = "LVL";
        public const string LEVEL_FORMAT = "{0} LVL";

        void OnEnable()
        {
            Patterns.SaveSystems.SaveController.OnLoadFinished += UpdateInterface;
            PlayerLevelManager.OnLevelUpdate += UpdateValue;
            if(PlayerLevelManager.Instance)
                PlayerLevelManager.Instance.UpdateUI();
        }

        void OnDisable()
        {
            Patterns.SaveSystems.SaveController.OnLoadFinished -= UpdateInterface;
            PlayerLevelManager.OnLevelUpdate -= UpdateValue;
        }

        public void UpdateInterface()
        {
            PlayerLevelManager.Instance.UpdateUI();
        }

        /// <summary>
        /// A value of 3.4 shows "3 LVL" with the main fill at 0.4.
        /// </summary>
        public void UpdateValue(float value)
        {
            if (_bonusImage)
            {
                // The bonus fill previews the level the player would reach if an active experience
                // bonus effect's LastExperience were added. It is the whole-level difference plus
                // the fraction of the bonus level. At 3.4 with a bonus level of 3.9 the fill is
                // 0.9; with a bonus level of 4.2 it is 1.2, which the Image clamps to a full bar.
                var bonus = (AutoMonoSingleton<GameEffectsManager>.Instance.GetEffect(x => x as ExperienceBonusEffect != null) as ExperienceBonusEffect);
                if (bonus != null)
                {
                    var bonusLevel = PlayerLevelManager.Instance.CalculateLevel(PlayerLevelManager.Instance.Experience + bonus.Data.LastExperience);

                    if (_bonusImage)
                    {
                        _bonusImage.fillAmount = (int)bonusLevel - (int)value + bonusLevel % 1;
                    }
                }
                else
                {
                    // Without a bonus effect the preview stays empty.
                    _bonusImage.fillAmount = 0;
                }
            }

            if (_levelText)
            {
                _levelText.text = string.Format(LEVEL_FORMAT, (int)value);
            }

            if (_fillImage)
                _fillImage.fillAmount = value % 1;
        }
    }
}
