/*
 * Offers "Tame", with a half-second interaction, while the animal is tamable. Using it opens the
 * player canvas, the inventory and the item-transfer UI, and hands the SmartAITame, an
 * IGameItemReciver, to the transfer controller as the receiving side.
 */
using Game.Interaction;
using UnityEngine;
using Game.UI;
using Game.UI.Player;

namespace Game.Environment.SmartAI.Modules.TameInteraction
{
	public class TameInteractionState : InteractableObject<SmartAITame>
	{
		public override float InteractTime
		{
			get
			{
				return 0.5f;
			}
		}

		public override bool IsActive
		{
			get
			{
				return Entity  && IsTameEnabled;
			}
		}

		public bool IsTameEnabled
		{
			get
			{
				return Entity && Entity.IsTamable;
			}
		}

		public override string MenuName
		{
			get
			{
				return "Tame";
			}
		}

		public override void Use()
		{
			Debug.Log("TameEnabled");
			OpenInventory();
		}

        public void OpenInventory()
        {
            var c = GameUIManager.Instance
                                 .SetActiveController<PlayerCanvasUIController>(true)
                                 .SetActiveController<InventoryMenuUIController>(true)
                                 .SetActiveController<ItemTransferUIController>(true);
            c.Initialize(Entity);
        }
    }
}
