/*
 * Tab bar for the player screens. SetButton makes the given tab the active toggle of activeGroup,
 * and OpenShop makes the shop canvas the active controller through GameUIManager.
 */
using Patterns.Portable.UI.Buttons;
using Patterns.Portable.UI.UIController;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class PlayerTabsUIController : UIController
    {
        public GameButtonGroup activeGroup;
        public GameButton inventoryTab;
        public GameButton craftTab;
        
        public void SetButton(GameButton tab)
        {
            activeGroup.SetActiveToggle(tab);
        }

        public void OpenShop()
        {
            GameUIManager.Instance.SetActiveController<ShopCanvasUIController>(true);
        }


    }
}
