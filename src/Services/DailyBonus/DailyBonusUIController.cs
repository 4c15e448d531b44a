using Game.Shop;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Services.DailyBonus
{
    /// <summary>
    /// The panel of the DailyBonus scene: shows the current day and its gift; Take gives the gift, moves on to the
    /// next day and unloads the scene.
    /// </summary>
    public class DailyBonusUIController : MonoBehaviour
    {
        private const string SCENE_NAME = "DailyBonus";

        [SerializeField] private Text _dayText;
        [SerializeField] private Text _rewardText;

        private void OnEnable()
        {
            var reward = DailyBonusData.GetBalance(DailyBonusData.WeekDay);
            _dayText.text = "Day " + DailyBonusData.WeekDay;
            _rewardText.text = reward == null ? string.Empty : reward.ItemName + " x" + reward.ItemCount;
        }

        public void Take()
        {
            ShopManager.Activate(DailyBonusData.GetBalance(DailyBonusData.WeekDay));
            DailyBonusData.NextDay();
            SceneManager.UnloadSceneAsync(SCENE_NAME);
        }
    }
}
