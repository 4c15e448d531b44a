/*
 * Slot module that toggles the sale decorations as one group. The ribbon, notice, price line and
 * the three text labels all follow the state flag, and the texts take the given percentage, sale
 * price and old price. Clear calls SetSale(false), which also sets all three texts to null.
 */
using UnityEngine;
using UnityEngine.UI;

namespace  Patterns.Portable.UI.UISlot.Modules
{
    public class ShopSaleUIModule : UIModule
    {
        public GameObject _saleRibbon;
        public GameObject _saleNotify;
        public Text _saleNotifyText;
        public GameObject _salePriceLine;

        public Text _salePriceText;
        public Text _oldPriceText;


        public void SetSale(bool state, string salePercents = null,string salePrice = null,string oldPrice = null)
        {
            // Only the ribbon is checked for null. The other five references are used directly, so
            // they must be assigned.
            if (_saleRibbon)
            {
                _saleRibbon.SetActive(state);
            }

            _saleNotify.SetActive(state);
            _salePriceLine.SetActive(state);

            _saleNotifyText.enabled = state;
            _oldPriceText.enabled = state;
            _salePriceText.enabled = state;

            _saleNotifyText.text = salePercents;
            _oldPriceText.text = oldPrice;
            _salePriceText.text = salePrice;

        }

       

        public override void Initialize()
        {
           
        }

        public override void Clear()
        {
            SetSale(false);
        }
    }
}
