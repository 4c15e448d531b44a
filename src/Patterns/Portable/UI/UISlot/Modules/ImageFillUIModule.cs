/*
 * Slot module that sets the fill amount and colour of a fill image. Reset, which Unity calls when
 * the component is reset in the editor, looks up a child named ImageFill. Clear sets the fill back
 * to zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace  Patterns.Portable.UI.UISlot.Modules
{
    public class ImageFillUIModule : UIModule
    {
        [SerializeField]
        private Image FillImage;

        protected override void Reset()
        {
            FillImage = transform.Find("ImageFill").GetComponent<Image>();
        }

        public void SetFill(float fillAmount = 0)
        {
            if (!FillImage)
            {
                return;
            }
            // A fill of zero hides the image instead of showing it empty. Any other value,
            // negatives included, leaves the image enabled.
            FillImage.enabled = fillAmount != 0;
            FillImage.fillAmount = fillAmount;
        }
        
        public void SetFillColor(Color color)
        {
            if (FillImage)
            {
                FillImage.color = color;
            }
        }

        public override void Initialize()
        {
           
        }

        public override void Clear()
        {
            SetFill();
        }
    }
}
