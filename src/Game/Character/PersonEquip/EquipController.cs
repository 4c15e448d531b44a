/*
 * Keeps the player's equipped items in a separate ItemStorage and moves records there from the
 * inventory storage managed by ItemStorageManager. It reports each equip, unequip and change
 * through two static events, OnRecordEquiped and OnEquipUpdated. The controller listens to
 * OnRecordEquiped itself, so weapon visuals follow every notification. Context-menu, crafting and
 * save-load events all lead into Equip, and GetBalance supplies the balance-database row behind
 * each record. Durability loss, automatic re-equipping from the inventory when a stack runs out,
 * and armour-based damage reduction all read and change equipStorage.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using Game.CombatSystem;
using Game.Constants;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Craft;
using Game.Inventory;
using Patterns.Portable.Singletons;
using Patterns.Portable.SQLiteDatabase;
using Patterns.SaveSystems;
using Game.Tips;
using Game.UI;

namespace Game.Character.PersonEquip
{
    public class EquipController : SingletonMono<EquipController>, IArmourModule
    {
        public static event Action<ItemRecord, bool, IEquipable> OnRecordEquiped;
        public static event Action<ItemRecord, IEquipable> OnEquipUpdated;
        public EquipVisualController EquipVisualManager;
        /// <summary>
        /// Holds every equipped record. Equip places a new item into the slot of any equipped
        /// record with the same EquipReference, so there is one item per reference when items come
        /// in through Equip.
        /// </summary>
        public ItemStorage equipStorage = new ItemStorage(1, 20);
        [ContextMenu("Init")]
        private void Reset()
        {
            // Unity calls Reset when the component is added or reset in the editor, and the
            // ContextMenu attribute also exposes it as "Init". It binds the visual controller on
            // the same GameObject.
            EquipVisualManager = GetComponent<EquipVisualController>();
        }
        void OnEnable()
        {
            // Both context-menu actions use the single-argument Equip, which looks up the balance
            // itself.
            ContextMenuUIController.OnCallEquip += Equip;
            ContextMenuUIController.OnTakeSupply += Equip;
            SaveController.OnLoad += Load;
            CraftManager.OnItemTaked += AutoEquip;
            // Listening to its own static event keeps the weapon model in step with every equip
            // and unequip. OnDisable removes each handler, which matters because static events
            // would otherwise keep calling a disabled instance.
            EquipController.OnRecordEquiped += ProcessVisualController;
        }

        void OnDisable()
        {
            ContextMenuUIController.OnCallEquip -= Equip;
            ContextMenuUIController.OnTakeSupply -= Equip;
            SaveController.OnLoad -= Load;
            CraftManager.OnItemTaked -= AutoEquip;
            EquipController.OnRecordEquiped -= ProcessVisualController;
        }

        /// <summary>
        /// After a craft, the matching record is taken from the inventory by Id. It is equipped
        /// when its EquipReference slot is empty. An occupied slot is replaced only for a better
        /// backpack: if the current backpack has 4 BonusInventorySlots and the new one has 8, it is
        /// equipped; with 4 against 4 nothing happens.
        /// </summary>
        void AutoEquip(ItemRecord craftedRecord)
        {
            if (craftedRecord == null)
                return;
            var record = ItemStorageManager.Instance.inventoryStorage.FilteredRecord(x => x.Id == craftedRecord.Id);
            if (record == null)
                return;
            var balance = GetBalance(record);
            if (balance == null)
                return;
            if (!IsEquiped(balance.EquipReference))
            {
                Equip(record, balance);
            }
            else if (balance.EquipReference == EquipReference.Backpack)
            {
                var backPackBalance = balance as Armour;
                // IsEquiped returned true for Backpack, so GetEquiped finds a backpack here.
                var currentBackPackBalance = GetEquiped(EquipReference.Backpack) as Armour;
                if (currentBackPackBalance.BonusInventorySlots < backPackBalance.BonusInventorySlots)
                {
                    Equip(record, backPackBalance);
                }
            }
        }
        /// <summary>
        /// Only Weapon balances reach the visual controller. An unequip notification (state false)
        /// passes null so the weapon model is cleared.
        /// </summary>
        void ProcessVisualController(ItemRecord equipedRecord, bool state, IEquipable balance)
        {
            var weaponBalance = balance as Weapon;
            if (weaponBalance == null)
                return;
            if (EquipVisualManager)
            {
                EquipVisualManager.EquipWeapon(state ? weaponBalance : null);
            }
        }
        /// <summary>
        /// Records that are already in equipStorage have its HandlerId, so Equip only raises
        /// OnRecordEquiped(true) for each one. That replays equip notifications to listeners after
        /// a load.
        /// </summary>
        public void Load(int slot)
        {
            var records = equipStorage.AllRecords;
            if (records == null)
                return;
            foreach (var record in records)
            {
                Equip(record);
            }
        }
        /// <summary>
        /// Raises OnEquipUpdated once for each equipped record, paired with that record's balance,
        /// so listeners can rebuild their view.
        /// </summary>
        public void UpdateUIController()
        {
            foreach (var record in equipStorage.AllRecords)
            {
                if (OnEquipUpdated != null)
                {
                    OnEquipUpdated(record, GetBalance(record));
                }
            }

        }
        /// <summary>
        /// Disdurables the specified Record.
        /// Returns true if record was broken during disdurable process.
        /// </summary>
        /// <param name="record">Record.</param>
        public bool Disdurable([NotNull] ItemRecord record, IEquipable balanceItem = null, int value = 1)
        {
            // A record Durability of 0 or less is treated as unset and refilled from the balance
            // before subtracting. With balance Durability 50 and a record at 0, the result is 50 -
            // 1 = 49. When durability reaches 0, one unit is discarded. If that empties the stack,
            // an inventory record with the same Id is equipped, or an unequip is raised, and the
            // method returns true.
            if (balanceItem == null)
            {
                balanceItem = GetBalance(record);
            }
            if (balanceItem == null)
            {
                Debug.LogError("[EquipController] No balance.");
                return false;
            }
            if (record.Durability <= 0)
            {
                record.Durability = balanceItem.Durability;
                Debug.Log(" balanceItem.Durability = " + balanceItem.Durability);
            }
            record.Durability -= value;
            if (record.Durability <= 0)
            {
                ItemStorageManager.Discard(record, 1);
                ItemsLogManager.Instance.AddLogLoosed(record, " broken.");
                // While units remain, the record keeps Durability 0 and is not written with
                // UpdateSingle. The next call refills it from the balance before subtracting.
                if (record.Count <= 0)
                {
                    var newRec = ItemStorageManager.Instance.inventoryStorage.AllRecords.FirstOrDefault(x => x.Id == record.Id);
                    if (newRec != null)
                    {
                        Equip(newRec);
                    }
                    else
                    {
                        DestroyEquipment(record);
                    }
                    return true;
                }
            }
            else
            {
                DataBaseManager.GameDataBase.UpdateSingle(record);
            }
            if (OnEquipUpdated != null)
            {
                OnEquipUpdated(record, balanceItem);
            }
            return false;
        }
        /// <summary>
        /// The supply is found in equipStorage by Id. When its count runs out, a same-Id stack from
        /// the inventory is equipped and the method returns, because Equip raises its own events.
        /// Otherwise an unequip is raised, and execution still reaches the OnEquipUpdated call
        /// below.
        /// </summary>
        public void DiscardSupply(Supply supply, int count)
        {
            if (supply == null)
            {
                Debug.LogError("[PlayerEquip] Try To Discard All Supply");
                return;
            }
            var record = equipStorage.FilteredRecord(x => x.Id == supply.Id);
            if (record == null)
                return;
            // The requested count of items is discarded.
            ItemStorageManager.Discard(record, count);
            if (record.Count <= 0)
            {
                var newRec = ItemStorageManager.Instance.inventoryStorage.AllRecords.FirstOrDefault(x => x.Id == record.Id);
                if (newRec != null)
                {
                    Equip(newRec);
                    return;
                }
                else
                {
                    DestroyEquipment(record);
                }
            }
            if (OnEquipUpdated != null)
            {
                OnEquipUpdated(record, supply);
            }
        }
        public void ProcessArmour(AttackData data)
        {
            // Both queries are deferred. Each armour-row test, and the First lookup below, re-read
            // equipStorage as it is at that moment, including changes made by earlier Disdurable
            // calls in this loop.
            var armourRecords = equipStorage.AllRecords.Where(rec => rec.Id.ToItemType() == ItemTypes.Armour);
            var balanceToMultiply = DataBaseManager.BalanceDataBase.Table<ArmourData>().Where(x => armourRecords.Any(z => z.Name == x.Source));
            // One fifth of the incoming score is taken once, before the loop, so each armour piece
            // subtracts from the original amount and not from what is left.
            float partOfScores = data.DamageScores / 5;
            foreach (var armourBalance in balanceToMultiply)
            {
                // If Damage pierce pass pierce 
                float crushDif = Mathf.Clamp(data.Crush - armourBalance.CrushDefence, 0, 100);
                float pierceDif = Mathf.Clamp(data.Pierce - armourBalance.PierceDefence, 0, 100);
                float slashDif = Mathf.Clamp(data.Slash - armourBalance.SlashDefence, 0, 100);
                // Each difference is clamped to 0..100, and the scaled sum is capped at 1, so (1 -
                // absorbcion) never goes negative. An attack that beats the defences by a wide margin
                // then gets no proportional reduction, only the flat absorption.
                float absorbcion = Mathf.Clamp01((crushDif + pierceDif + slashDif) / 100f);
                // Example: DamageScores 100 gives partOfScores 20. Crush 30 against defence 10
                // gives 20; pierce and slash against higher defences give 0, so absorbcion is 0.2.
                // With DamageAbsorption 3, this piece subtracts 20 * 0.8 + 3 = 19, leaving 81.
                data.DamageScores -= partOfScores * (1 - absorbcion) + armourBalance.DamageAbsorption;
                //Disdurable
                var record = armourRecords.First(x => x.Name == armourBalance.Source);
                Disdurable(record);
            }
            data.DamageScores = Mathf.Max(0, data.DamageScores);
        }
        /// <summary>
        /// Uses the same formula as ProcessArmour on trueDamage, which is built from data and
        /// returned. It applies no Disdurable, so armour keeps its durability.
        /// </summary>
        public AttackData CalculateDamage(AttackData data)
        {
            var trueDamage = new AttackData(data);
            var armourRecords = equipStorage.AllRecords.Where(rec => rec.Id.ToItemType() == ItemTypes.Armour);
            var balanceToMultiply = DataBaseManager.BalanceDataBase.Table<ArmourData>().Where(x => armourRecords.Any(z => z.Name == x.Source));
            float partOfScores = trueDamage.DamageScores / 5;
            foreach (var armourBalance in balanceToMultiply)
            {
                // If Damage pierce pass pierce 
                float crushDif = Mathf.Clamp(trueDamage.Crush - armourBalance.CrushDefence, 0, 100);
                float pierceDif = Mathf.Clamp(trueDamage.Pierce - armourBalance.PierceDefence, 0, 100);
                float slashDif = Mathf.Clamp(trueDamage.Slash - armourBalance.SlashDefence, 0, 100);
                float absorbcion = Mathf.Clamp01((crushDif + pierceDif + slashDif) / 100f);
                trueDamage.DamageScores -= partOfScores * (1 - absorbcion) + armourBalance.DamageAbsorption;
            }
            trueDamage.DamageScores = Mathf.Max(0, trueDamage.DamageScores);
            return trueDamage;
        }
        /// <summary>
        /// The item type is decoded from the record Id, and the row is fetched from the matching
        /// balance table. Any other type returns null, which callers such as IsEquiped, GetEquiped
        /// and the filter in Equip do not check before reading EquipReference.
        /// </summary>
        public IEquipable GetBalance(ItemRecord record)
        {
            var recType = record.Id.ToItemType();
            switch (recType)
            {
                case ItemTypes.Armour:
                    return DataBaseManager.BalanceDataBase.GetUltimateRecord<Armour, UltimateData>(record.Id, x => x.Id == record.Id);
                case ItemTypes.Weapon:
                    return DataBaseManager.BalanceDataBase.GetUltimateRecord<Weapon, UltimateData>(record.Id, x => x.Id == record.Id);
                case ItemTypes.Supply:
                    return DataBaseManager.BalanceDataBase.GetUltimateRecord<Supply, UltimateData>(record.Id, x => x.Id == record.Id);
            }
            return null;
        }
        public bool IsEquiped(EquipReference reference)
        {
            return equipStorage.AllRecords.Any(x => GetBalance(x).EquipReference == reference);
        }
        public IEquipable GetEquiped(EquipReference reference)
        {
            return equipStorage.AllRecords.Select(GetBalance).FirstOrDefault(balance => balance.EquipReference == reference);
        }
        public void Equip(ItemRecord obj)
        {
            Equip(obj, null);
        }
        /// <summary>
        /// The steps run in order. A record already in equipStorage only has its equip notification
        /// raised again. A Durability of exactly 0 is filled from the balance. A record with the
        /// same EquipReference is announced as unequipped and its SlotId reused; otherwise the
        /// lowest empty slot is used. The record is then moved and announced. A weapon also pulls
        /// in a matching inventory supply when no supply of its AttackType is equipped.
        /// </summary>
        public void Equip(ItemRecord record, IEquipable equipable)
        {

            if (record == null)
            {
                Debug.LogWarning("[PlayerEquip] Cant Equip null");
                return;

            }
            if (equipable == null)
            {
                equipable = GetBalance(record);
            }
            if (equipable == null)
            {
                Debug.LogError("Equip System: No Equip reference");
                return;
            }
            if (record.HandlerId == equipStorage.HandlerId)
            {

                if (OnRecordEquiped != null)
                {
                    OnRecordEquiped(record, true, equipable);
                }
                return;

            }

            if (record.Durability == 0)
            {
                record.Durability = equipable.Durability;
            }
            var existing = equipStorage.FilteredRecord(x => GetBalance(x).EquipReference == equipable.EquipReference);
            // Nullable, and passed to Move unchanged when no record is being replaced.
            int? id = equipStorage.MinimalEmptySlotId;
            if (existing != null)
            {
                if (OnRecordEquiped != null)
                {
                    OnRecordEquiped(existing, false, GetBalance(existing));
                }
                id = existing.SlotId;
            }
            ItemStorageManager.Instance.Move(record, equipStorage, id);
            // Listeners receive the record found in equipStorage by Id after the move, not the
            // argument passed in.
            var temp = equipStorage.FilteredRecord(x => x.Id == record.Id);
            if (OnRecordEquiped != null)
            {
                OnRecordEquiped(temp, true, equipable);
            }

            var recType = temp.Id.ToItemType();
            if (recType == ItemTypes.Weapon)
            {
                var weaponBalance = equipable as Weapon;
                var equipedSupply = GetEquipedSupply(weaponBalance);
                if (equipedSupply == null)
                {
                    var supply = GetInventorySupply(weaponBalance);
                    if (supply != null)
                        Equip(supply);
                }

            }
        }
        public void Swap(ItemRecord record, ItemRecord equiped)
        {
            // Only raises the unequip notification for record; neither record is moved.
            DestroyEquipment(record);
        }
        public bool Unequip(ItemRecord record)
        {
            Debug.Log("[EquipManager] Unequip " + record);
            // The discard count record.Count - res.Count treats res as the part that did not fit.
            // With 10 units and res.Count 3, 7 are discarded from the equipped record, 3 stay
            // equipped, and false is returned.
            var res = ItemStorageManager.Instance.inventoryStorage.Add(record);
            if (res != null)
            {
                TipsManager.Instance.AddTip("Cant unequip " + res.Name);
                ItemStorageManager.Discard(record, record.Count - res.Count);
                return false;
            }
            ItemStorageManager.Discard(record, record.Count);
            DestroyEquipment(record);
            return true;
        }
        /// <summary>
        /// Only raises OnRecordEquiped with state false and the record's balance. It does not
        /// remove the record from any storage itself.
        /// </summary>
        public void DestroyEquipment(ItemRecord record)
        {
            if (OnRecordEquiped != null)
            {
                OnRecordEquiped(record, false, GetBalance(record));
            }
        }
        /// <summary>
        /// Takes the first Supply record in equipStorage. With no weapon given, any equipped supply
        /// is returned; with a weapon, a supply whose AttackType differs yields null.
        /// </summary>
        public Supply GetEquipedSupply(Weapon weapon = null)
        {
            var supplyRecord = equipStorage.FilteredRecord(
                x => x.Id.ToItemType() == ItemTypes.Supply);
            if (supplyRecord == null)
                return null;
            var supply = DataBaseManager.BalanceDataBase.GetUltimateRecord<Supply, UltimateData>(supplyRecord.Id,
                             x => x.Id == supplyRecord.Id);
            if (weapon != null && supply.AttackType != weapon.AttackType)
            {
                return null;
            }
            return supply;
        }
        /// <summary>
        /// Returns the first inventory supply whose balance AttackType equals the weapon's. The log
        /// fires only when the last balance looked up is null, which includes an empty list. When
        /// supplies exist but none match, nothing is logged.
        /// </summary>
        public ItemRecord GetInventorySupply(Weapon weapon)
        {
            var supplyRecords = ItemStorageManager.Instance.inventoryStorage.FilteredRecords(
                x => x.Id.ToItemType() == ItemTypes.Supply);
            Supply correctBalanceSupply = null;
            foreach (var record in supplyRecords)
            {
                correctBalanceSupply = DataBaseManager.BalanceDataBase.GetUltimateRecord<Supply, UltimateData>(record.Id,
                   x => x.Id == record.Id);
                if (correctBalanceSupply != null && correctBalanceSupply.AttackType == weapon.AttackType)
                {
                    return record;
                }
            }
            if (correctBalanceSupply == null)
            {
                Debug.Log("[PlayerEquip] There is no Supply with Type " + weapon.AttackType + " in Inventory; ");
            }
            return null;
        }
        public Supply CreateSupply(ItemRecord record)
        {
            Supply resultSupply = null;
            // Returns null unless the record's balance is a Weapon.
            var correctBalanceSupply = GetBalance(record) as Weapon;
            if (correctBalanceSupply == null)
            {
                return null;
            }
            resultSupply = DataBaseManager.BalanceDataBase.GetUltimateRecord<Supply, UltimateData>(record.Id,
                x => x.EquipReference == EquipReference.Supply && x.AttackType == correctBalanceSupply.AttackType);
            return resultSupply;
        }
    }
}
