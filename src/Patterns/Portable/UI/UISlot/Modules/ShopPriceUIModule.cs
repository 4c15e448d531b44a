/*
 * Slot module that shows a price label and an optional coin icon. Clear empties the price and
 * hides the icon. Each reference is checked before use, so either one may be left unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace  Patterns.Portable.UI.UISlot.Modules
{
    #region Header
#pragma warning restore
    #endregion
    public class ShopPriceUIModule : UIModule
    {
        #region Price
        [Header("Price")]
        public Text Price;
        public Image CoinsImage;
        #endregion

        #region Update Methods

        
        
        public void SetActiveCoinsImage(bool state)
        {
            if (CoinsImage)
            {
                CoinsImage.enabled = state;
            }
        }

        public void SetPrice(string text)
        {
            if (Price)
            {
                // Null or empty text disables the label, so an empty price leaves nothing on
                // screen.
                Price.enabled = !string.IsNullOrEmpty(text);
                Price.text = text;
            }
        }



        #endregion
        public override void Initialize()
        {
            
        }

        public override void Clear()
        {
            SetPrice(string.Empty);
            SetActiveCoinsImage(false);
        }
    }
}
