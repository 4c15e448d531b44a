/*
 * On Awake, pushes the static sale percentage, 30 unless changed, to the sale banner.
 */
using Systems.TimeManager;

namespace Game.Shop
{
    using UnityEngine;

    public class ShopSaleManager : MonoBehaviour
    {
        public static int CurrentSale = 30;
        public ShopSaleUIController _uiController;

        private void Awake()
        {
            _uiController.IndicateSale(CurrentSale);
        }
    }
}
