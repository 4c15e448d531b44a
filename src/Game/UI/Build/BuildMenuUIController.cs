/*
 * Build menu wrapper that starts hidden, rebuilds the recipe list each time it is shown and clears
 * that list whenever it is hidden.
 */
using Game.Craft;
using Game.DataBase;
using Game.DataBase.Classes;
using Patterns.Portable.Singletons;
using Patterns.Portable.UI.UIController;

namespace Game.UI.Build
{
    public class BuildMenuUIController : UIControllerParent
    {
        public BuildRecepiesUIController buildRecepiesUIController;

        public override void Initialize()
        {
            base.Initialize();
            SetActive(false);
        }

        public override void SetActive(bool state)
        {
            base.SetActive(state);
            if (state)
            {
                buildRecepiesUIController.Init();
            }
            else
            {
                buildRecepiesUIController.Close();
            }
        }
    }
}
