using Game.Interaction.GameInteractables;
using Patterns.Portable.Singletons;

namespace Game
{
    /// <summary>
    /// Knows the boat the player travels with: the last boat the player stepped aboard. It is
    /// forgotten when that boat is destroyed.
    /// </summary>
    public class BoatManager : SingletonMono<BoatManager>
    {
        public BoatController boatController;

        private void OnEnable()
        {
            BoatController.OnSetActive += ListenBoat;
        }

        private void OnDisable()
        {
            BoatController.OnSetActive -= ListenBoat;
        }

        /// <summary>
        /// Called by each boat every physics step with whether someone is aboard.
        /// </summary>
        private void ListenBoat(BoatController boat, bool playerAboard)
        {
            if (playerAboard)
            {
                boatController = boat;
            }
        }
    }
}
