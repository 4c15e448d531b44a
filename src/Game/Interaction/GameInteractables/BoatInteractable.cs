using Game.Player;
using Game.Tips;
using Patterns.Portable.Singletons;
using Systems.SceneLoader;
using UnityEngine;
using Game.UI;
using Game.GlobalMap;

namespace Game.Interaction.GameInteractables
{
    public class BoatInteractable : InteractableObject<BoatController>
    {
        public override bool IsActive => base.IsActive;
        /// <summary>
        /// Places the player on the deck, then loads the global map scene and opens its UI once
        /// loading finishes.
        /// </summary>
        public override void Use()
        {
            Board();
            AutoMonoSingleton<TipsManager>.Instance.AddTip("Tap the screen to move.", 3, Tip.TipPosition.Center);
            StartCoroutine(SceneLoader.Loading("GlobalMap", () => 
            {
                GameUIManager.Instance.SetActiveController<GlobalMapUIController>(true);
            }));
        }

        /// <summary>
        /// Places the player on the deck as the boat's rider at once, parented to it as the boat's
        /// DetectColliders does for a rider, so a boat already under way carries them from the start.
        /// </summary>
        public void Board()
        {
            PlayerObject.Instance.Input._controller.transform.position = transform.position + transform.up * Entity._boxCollider.size.y;
            var rider = PlayerObject.Instance.Input._controller.transform;
            if (!Entity._nearTransforms.Contains(rider)) Entity._nearTransforms.Add(rider);
            rider.SetParent(transform);
        }
    }
}
