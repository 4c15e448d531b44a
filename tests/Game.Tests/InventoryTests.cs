/*
 * Inventory tests drive the same boot-to-GameScene path and then read the item table grouped by
 * HandlerId. As these tests use it, 0 is the inventory, 1 the equipment, 2 the inbox and 1001 the
 * chest. Items prints a handler's records as "slot:NamexCount" sorted by slot, so a whole layout
 * is compared as one string. Actions go through UI clicks, "call" commands on named objects, or
 * the managers' methods directly. Screen dumps an object so a test can check the text the UI
 * shows.
 */
using System.Linq;
using Game.Character.PersonEquip;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Inventory;
using Game.QuickSlots;
using Host;
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;
using UnityEngine.UI;
using Xunit;
using static Patterns.Base;

namespace Game.Tests
{
    public class InventoryTests
    {
        /// <summary>
        /// Item ids as stored in ItemRecord.Id.
        /// </summary>
        const int Wood = 10000001, Stone = 10000002, Axe = 12020001, Apple = 13000001, Armour = 11010001, Pack = 16000001;
        const int Bow = 12009003, Arrow = 15009001;

        /// <summary>
        /// GameScene with the opening cutscene done (what its end writes: the player spawns, the HUD is shown), and
        /// the loot sack on the island picked up (axe, 3 apples, 45 wood, armour, 2 packs).
        /// </summary>
        static GameRun InGame(bool pickUp = true)
        {
            // Each test gets a fresh run and data folder; with pickUp false the inventory starts
            // empty.
            var run = new GameRun();
            ToGame(run);
            // Calls the loot sack's Use directly, so the player need not walk up to it.
            if (pickUp) run.Do("call LootSack DropInteractable Use", "frames 1");
            return run;
        }

        static void ToGame(GameRun run)
        {
            run.ToMenu();
            // Set before the load so GameScene starts with the opening seen.
            Game.Cutscene.Cutscene.Custom.NewGameCutscene.IsDone = true;
            run.Do("call SceneLoader SceneLoader LoadSceneAsync GameScene Single", "seconds 2");
        }

        /// <summary>
        /// Ordered by SlotId so that Items always prints slots in the same order.
        /// </summary>
        static ItemRecord[] Records(int handler) =>
            DataBaseManager.GameDataBase.Table<ItemRecord>().Where(x => x.HandlerId == handler).OrderBy(x => x.SlotId).ToArray();

        /// <summary>
        /// A record in slot 2 with 30 wood prints as "2:Woodx30".
        /// </summary>
        static string Items(int handler) => string.Join(" ", Records(handler).Select(x => $"{x.SlotId}:{x.Name}x{x.Count}"));

        static string Screen(GameRun run, string obj) => run.Do("dump " + obj);

        [Fact]
        public void PickingUpLoot_StacksIntoTheLowestFreeSlotsAndShowsThemInTheGrid()
        {
            using var run = InGame();
            // The 45 wood split as 30 and 15, so a stack holds 30, and the loot takes slots 0 to 5
            // in order.
            Assert.Equal("0:StoneAxex1 1:Applex3 2:Woodx30 3:Woodx15 4:WoodenArmourx1 5:SurvivalPackx2", Items(0));
            run.Do("click InventoryButton", "frames 1");
            var grid = Screen(run, "InventoryGrid");
            // Eleven InventorySlot lines, one for each slot of the limit, filled or not.
            Assert.Equal(11, grid.Split('\n').Count(l => l.Trim() == "InventorySlot"));
            Assert.Contains("Text \"15\"", grid);
        }

        [Fact]
        public void Add_ReturnsWhatDoesNotFit_AndCapacityGrowsWithBoughtSlots()
        {
            using var run = InGame(pickUp: false);
            var storage = ItemStorageManager.Instance.inventoryStorage;
            Assert.Equal(11, storage.Limit);
            // 337 is 330 for 11 slots of 30 plus 7; the 7 come back with no slot.
            var left = storage.Add(new ItemRecord(Wood, "Wood", 30 * 11 + 7));
            Assert.Equal(7, left.Count);
            Assert.Null(left.SlotId);
            Assert.Equal(11, Records(0).Length);
            // A full storage hands back a record equal to the one given.
            Assert.Equal(left, storage.Add(left));

            // Two SLOT units raise the limit from 11 to 13, which takes effect once
            // ResizeInventory runs.
            Systems.Wallet.Wallet.AddCurrency("SLOT", 2);
            ItemStorageManager.Instance.ResizeInventory();
            Assert.Equal(13, ItemStorageManager.Instance.inventoryStorage.Limit);
            Assert.Null(ItemStorageManager.Instance.inventoryStorage.Add(left));
            // The 7 land in slot 11, the first of the new slots.
            Assert.Equal("11:Woodx7", Items(0).Split(' ').Last());
        }

        [Fact]
        public void Discard_TakesFromTheRecordsSlotFirstThenFromOtherStacks()
        {
            using var run = InGame();
            // Taking 20 from slot 3's 15 empties that slot and takes the other 5 from slot 2: 30
            // becomes 25 and slot 3 is gone.
            ItemStorageManager.Discard(Records(0).Single(x => x.SlotId == 3), 20);
            Assert.Equal("2:Woodx25", string.Join(" ", Records(0).Where(x => x.Id == Wood).Select(x => $"{x.SlotId}:{x.Name}x{x.Count}")));
        }

        [Fact]
        public void ContextMenu_EatsFood_AndEquipsAWeaponWithItsSupply()
        {
            using var run = InGame();
            var metrics = UnityEngine.Object.FindObjectOfType<Game.Character.PlayerStats.HumanoidMetrics>();
            Assert.NotNull(metrics);
            var hunger = metrics.Hunger.CurrentValue;
            // InventorySlot#n counts from 1, so #2 is slot 1, the apples.
            run.Do("click InventoryButton", "click InventorySlot#2");
            Assert.Contains("Eat / Drink", Screen(run, "ContextMenu"));
            run.Do("click ContextButton", "frames 1");
            Assert.Equal(2, Records(0).Single(x => x.Id == Apple).Count);
            // Eating raises hunger, unless it was already at its maximum.
            Assert.True(metrics.Hunger.CurrentValue > hunger || metrics.Hunger.CurrentValue == metrics.Hunger.MaxValue);

            int equiped = 0;
            // Only events with state true are counted, so an unequip would not add to it.
            System.Action<ItemRecord, bool, IEquipable> listen = (r, state, b) => { if (state) equiped++; };
            EquipController.OnRecordEquiped += listen;
            try
            {
                // Slots 0 to 5 hold the loot, so the bow goes to slot 6, which is InventorySlot#7,
                // and the arrows to slot 7.
                ItemStorageManager.Instance.inventoryStorage.Add(new[] { new ItemRecord(Bow, "Bow", 1), new ItemRecord(Arrow, "Arrow", 20) });
                run.Do("frames 1", "click InventorySlot#7", "click ContextButton", "frames 1");
            }
            finally { EquipController.OnRecordEquiped -= listen; }
            Assert.Equal(new[] { Bow, Arrow }, Records(1).Select(x => x.Id).ToArray());
            // Equipping the bow also equips its arrows: two equip events and two records under
            // handler 1.
            Assert.Equal(2, equiped);
            Assert.DoesNotContain(Records(0), x => x.Id == Bow || x.Id == Arrow);
        }

        [Fact]
        public void Durability_WearsDownTheEquippedWeapon_AndAtZeroItBreaksAndIsLogged()
        {
            using var run = InGame();
            // InventorySlot#1 is slot 0, the axe.
            run.Do("click InventoryButton", "click InventorySlot#1", "click ContextButton", "frames 1");
            var equip = EquipController.Instance;
            var axe = equip.equipStorage.AllRecords.Single();
            Assert.NotNull(equip.EquipVisualManager._weaponEquiped); // the axe in the hand
            // Disdurable returns true only on the call that breaks the item: durability is 2 after
            // the first call and the third breaks it.
            Assert.False(equip.Disdurable(axe));
            Assert.Equal(2, Records(1).Single().Durability);
            Assert.False(equip.Disdurable(axe));
            Assert.True(equip.Disdurable(axe));
            Assert.Empty(Records(1));
            run.Do("click CloseButton");
            // The break line is read from the log once the inventory panel is closed.
            Assert.Contains("\"StoneAxe broken.\"", Screen(run, "ItemsLog"));
        }

        [Fact]
        public void QuickSlots_FillOnPickup_SetByDrop_UseOnTap_AndComeBackFromTheSave()
        {
            using var run = InGame();
            // The axe and the apples fill quick slots 0 and 1 on pickup; the wood gets none.
            Assert.Equal(new[] { Axe, Apple }, Enumerable.Range(0, 2).Select(i => QuickSlotsManager.Instance.GetRecordIndex(i).Id));
            // InventorySlot#3 is slot 2's wood, and QuickSlot#4 is quick slot index 3.
            run.Do("click InventoryButton", "call QuickSlotsManager QuickSlotsManager HandleDrop InventorySlot#3 InventoryQuickBar/QuickSlot#4");
            Assert.Equal(Wood, QuickSlotsManager.Instance.GetRecordIndex(3).Id);

            // Quick slot #2 holds the apples: tap and confirm eat one, 3 become 2.
            run.Do("click CloseButton", "click QuickSlotsBar/QuickSlot#2", "click UseConfirm", "frames 1");
            Assert.Equal(2, Records(0).Single(x => x.Id == Apple).Count);
            Assert.Contains("Text \"2\"", Screen(run, "QuickSlotsBar/QuickSlot#2"));

            // SaveAll for slot 1 writes the QuickSlots key, whose value names records by SaveId.
            run.Do("call SaveController SaveController SaveAll 1");
            Assert.Contains("SaveId", DataBasePrefs.GetKey<string>("QuickSlots"));
            run.Restart();
            ToGame(run);
            // After the restart the quick slots are read back from the save; index 2 is empty, so
            // it prints as 0.
            Assert.Equal(new[] { Axe, Apple, 0, Wood }, Enumerable.Range(0, 4).Select(i => QuickSlotsManager.Instance.GetRecordIndex(i)?.Id ?? 0));
        }

        [Fact]
        public void Chest_ShowsItsRecords_DragsMoveSwapAndMerge_TakeAllKeepsWhatDoesNotFit()
        {
            using var run = InGame();
            run.Do("call Chest ChestInteractable Use", "frames 1");
            // The chest panel shows four slots.
            Assert.Equal(4, Screen(run, "ChestSlots").Split('\n').Count(l => l.Trim() == "ChestSlot"));
            // Slot 2's 30 wood goes to chest slot 0 and slot 1's apples to chest slot 1.
            run.Do("call ChestPanel ChestUIController HandleDrop InventorySlot#3 ChestSlot#1",
                "call ChestPanel ChestUIController HandleDrop InventorySlot#2 ChestSlot#2", "frames 1");
            Assert.Equal("0:Woodx30 1:Applex3", Items(1001));
            Assert.Contains("Text \"30\"", Screen(run, "ChestSlots"));
            // The 30 wood end in slot 3, and the 15 that were there move to slot 1, the lowest
            // free one; the chest's slot 0 is emptied.
            run.Do("call InventoryGrid InventoryUIController HandleDrop ChestSlot#1 InventorySlot#4");
            Assert.Equal("1:Applex3", Items(1001));
            Assert.Equal("1:Woodx15 3:Woodx30", string.Join(" ", Records(0).Where(x => x.Id == Wood).Select(x => $"{x.SlotId}:{x.Name}x{x.Count}")));
            // The apples dropped on the armour's slot swap with it: apples to slot 4, armour to
            // chest slot 1.
            run.Do("call InventoryGrid InventoryUIController HandleDrop ChestSlot#2 InventorySlot#5");
            Assert.Equal("1:WoodenArmourx1", Items(1001));
            Assert.Equal(Apple, Records(0).Single(x => x.SlotId == 4).Id);

            // 180 stone fill the six free slots, so the first Take All finds no room and the
            // armour stays.
            ItemStorageManager.Instance.inventoryStorage.Add(new ItemRecord(Stone, "Stone", 30 * 6));
            run.Do("click TakeAllButton", "frames 1");
            Assert.Equal("1:WoodenArmourx1", Items(1001));
            // Discarding 30 stone frees one slot, so the second Take All takes the armour.
            ItemStorageManager.Discard(Records(0).First(x => x.Id == Stone), 30);
            run.Do("click TakeAllButton", "frames 1");
            Assert.Empty(Records(1001));
            Assert.Contains(Records(0), x => x.Id == Armour);
        }

        [Fact]
        public void TakeAll_WhatDoesNotFitStaysInTheChestWithItsCount()
        {
            using var run = InGame(pickUp: false);
            // One wood in slot 0 and 300 stone in the other ten slots fill the inventory except
            // for room on the wood stack.
            ItemStorageManager.Instance.inventoryStorage.Add(new[] { new ItemRecord(Wood, "Wood", 1), new ItemRecord(Stone, "Stone", 30 * 10) });
            run.Do("call Chest ChestInteractable Use", "frames 1");
            Game.Interaction.GameInteractables.ChestModule.ActiveChest.Storage.Add(new ItemRecord(Wood, "Wood", 30));
            // The chest's 30 wood top slot 0 up from 1 to 30, and the 1 left over stays in the
            // chest with its count.
            run.Do("click TakeAllButton", "frames 1");
            Assert.Equal("0:Woodx30", Items(0).Split(' ').First());
            Assert.Equal("0:Woodx1", Items(1001));
        }

        [Fact]
        public void AfterArmourIsWorn_AnInboxItemShowsInTheOpenGrid()
        {
            using var run = InGame();
            // InventorySlot#5 is slot 4, the armour; wearing it takes it out of the grid.
            run.Do("click InventoryButton", "click InventorySlot#5", "click ContextButton", "frames 1");
            Game.InboxStorageManager.Instance.Add(new ItemRecord(Stone, "Stone", 7));
            // Clicking the inbox slot moves the 7 stone into the open inventory grid.
            run.Do("click InboxButton", "click InboxSlot", "frames 1");
            Assert.Contains("Text \"7\"", Screen(run, "InventoryGrid"));
        }

        [Fact]
        public void Pack_OpensFromTheContextMenu_ConsumesOnePack_AndTheRewardGoesThroughTheInbox()
        {
            using var run = InGame();
            // InventorySlot#6 is slot 5, the two packs.
            run.Do("click InventoryButton", "click InventorySlot#6", "click ContextButton", "frames 1");
            Assert.Contains("PackCount \"x2\"", Screen(run, "OpenPack"));
            // Twenty seconds let the opening finish before the reward is read.
            run.Do("click OpenButton", "seconds 20");
            Assert.Equal(1, Records(0).Single(x => x.Id == Pack).Count);
            // The reward is held under handler 2, the inbox, until it is taken.
            var reward = Records(2).Single();
            Assert.Contains(reward.Id, new[] { Axe, Apple, Stone });
            Assert.Contains("PackName \"" + reward.Name.InsertSymbol(' ') + "\"", Screen(run, "OpenPack"));
            run.Do("click TakeButton", "click InboxButton");
            Assert.Contains("Name \"" + reward.Name + "\"", Screen(run, "InboxSlots"));
            run.Do("click InboxSlot", "frames 1");
            Assert.Empty(Records(2));
            // Slots 0 to 5 are still in use, so the reward either merges with a stack there or
            // takes slot 6.
            Assert.Contains(Records(0), x => x.Id == reward.Id && x.SlotId <= 6);
        }
    }
}
