using System.Collections.Generic;
using Game.BuildSystem;
using Game.Character.PersonEquip;
using Game.Craft;
using Game.DataBase.Classes;
using Game.Environment;
using Game.Environment.SmartAI.Modules;
using Game.Interaction.GameInteractables;
using Game.Player;
using Game.UI;
using Systems.QuestSystem.Events;
using Systems.QuestSystem.Zenject.Signals;
using UnityEngine;
using Zenject;

namespace Systems.QuestSystem
{
	/// <summary>
	/// Passes the game's own events on to the quest signals: crafted items taken, drops got, items
	/// equipped or eaten, pieces placed, animals tamed, sleeps, and the player's hits.
	/// </summary>
	public class QuestEventsReporter : MonoBehaviour
	{
		[Inject] private CraftSignal _craftSignal;
		[Inject] private PlayerSignal _playerSignal;
		[Inject] private InventorySignal _inventorySignal;
		[Inject] private AttackSignal _attackSignal;

		private void OnEnable()
		{
			CraftManager.OnItemTaked += OnItemTaked;
			DropModule.OnGotDrop += OnGotDrop;
			EquipController.OnRecordEquiped += OnRecordEquiped;
			ContextMenuUIController.OnEat += OnEat;
			BuildController.OnStructurePlaced += OnStructurePlaced;
			SmartAITame.OnTameThis += OnTame;
			SleepingPlaceModule.OnSleep += OnSleep;
			EnvironmentObject.OnPlayerHit += OnPlayerHit;
		}

		private void OnDisable()
		{
			CraftManager.OnItemTaked -= OnItemTaked;
			DropModule.OnGotDrop -= OnGotDrop;
			EquipController.OnRecordEquiped -= OnRecordEquiped;
			ContextMenuUIController.OnEat -= OnEat;
			BuildController.OnStructurePlaced -= OnStructurePlaced;
			SmartAITame.OnTameThis -= OnTame;
			SleepingPlaceModule.OnSleep -= OnSleep;
			EnvironmentObject.OnPlayerHit -= OnPlayerHit;
		}

		private void OnItemTaked(ItemRecord record)
		{
			if (record != null)
				_craftSignal.Fire(EventConstants.Craft.CRAFT_OBJECT, record.Id.ToString(), record.Count.ToString());
		}

		private void OnGotDrop(List<ItemRecord> records)
		{
			foreach (var record in records)
				_inventorySignal.Fire(EventConstants.Inventory.GET_ITEM, record.Id.ToString(), record.Count.ToString());
		}

		private void OnRecordEquiped(ItemRecord record, bool isEquiped, IEquipable equipable)
		{
			if (isEquiped)
				_inventorySignal.Fire(EventConstants.Inventory.EQUIP_ITEM, record.Id.ToString(), string.Empty);
		}

		private void OnEat(ItemRecord record)
		{
			_playerSignal.Fire(EventConstants.Player.EAT, record.Id.ToString());
		}

		/// <summary>
		/// The piece's item is the one being placed: from the inventory, or the result of its recipe.
		/// </summary>
		private void OnStructurePlaced(BuildObject buildObject)
		{
			var data = BuildController.Instance.PlacingData;
			var id = data.ItemRecord != null ? data.ItemRecord.Id : data.CraftPivot.ResultId;
			_playerSignal.Fire(EventConstants.Player.PLACE_ITEM, id.ToString());
		}

		private void OnTame(SmartAITame tame)
		{
			_playerSignal.Fire(EventConstants.Player.TAME, tame.Entity.BehavourBalance.Id.ToString());
		}

		private void OnSleep()
		{
			_playerSignal.Fire(EventConstants.Player.SLEEP, string.Empty);
		}

		/// <summary>
		/// The target by its balance id, the weapon by its item id (0 for bare hands).
		/// </summary>
		private void OnPlayerHit(EnvironmentObject target)
		{
			var weapon = PlayerObject.Instance.Input._attackController.EquipedWeapon;
			_attackSignal.Fire(EventConstants.Attack.ATTACK, target.Balance.Id.ToString(), (weapon != null ? weapon.Id : 0).ToString());
		}
	}
}