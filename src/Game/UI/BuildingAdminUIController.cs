/*
 * Binds the placement panel's buttons to the build controller, either cancelling placement or
 * accepting it with the controller's current placing data, and shows the construction name in an
 * optional label.
 */
using Patterns.Portable.Singletons;
using Patterns.Portable.UI.UIController;
using UnityEngine.UI;

namespace Game.UI
{
    public class BuildingAdminUIController : UIController
    {
        public Text currentObjectID;
        public int _currentOjbectId;
        public string _currentConstructionName = string.Empty;

        public string CurrentConstructionName
        {
            get { return _currentConstructionName; }
            set
            {
                _currentConstructionName = value;
                // The label is optional; the name is stored even when the label is unassigned.
                if (currentObjectID)
                    currentObjectID.text = _currentConstructionName.ToString();
            }
        }

        public void Cansel()
        {
           Game.BuildSystem.BuildController.Instance.Cancel();
        }

        public void Accept()
        {
            Game.BuildSystem.BuildController.Instance.AcceptPlaceItem(Game.BuildSystem.BuildController.Instance.PlacingData);
        }
    }
}
