/*
 * Slot module for a purchase limit. SetLimit shows the ribbon and panel for any count of zero or
 * more and writes that count. The default of -1, which Clear uses, hides both.
 */
using UnityEngine;
using UnityEngine.UI;

namespace  Patterns.Portable.UI.UISlot.Modules
{
    public class ShopLimitationUIModule : UIModule
    {
        public GameObject _limitRibbon;
        public GameObject _limitPanel;
        public Text _limitCount;

        public void SetLimit(int lastCount = -1)
        {
            if (_limitPanel)
            {
                _limitPanel.SetActive(lastCount >= 0);
            }

            if (_limitCount)
            {
                // The count is written even for -1, so the label holds -1 while its panel is
                // hidden.
                _limitCount.text = lastCount.ToString();
            }

            if (_limitRibbon)
            {
                _limitRibbon.SetActive(lastCount >= 0);
            }
        }
        
        
        public override void Initialize()
        {
           
        }

        public override void Clear()
        {
            SetLimit();
        }
    }
}
