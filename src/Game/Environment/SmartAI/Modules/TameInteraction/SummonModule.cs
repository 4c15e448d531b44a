/*
 * Take menu entry that turns a tamed, living creature back into an inventory item. Use needs a
 * free slot. It finds the Animal balance record whose AnimalId matches the creature's SourceName
 * and adds one item that carries the creature's current health as durability. It then unregisters
 * the creature and destroys it.
 */
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Inventory;
using Game.Interaction;
using Game.Tips;
using Patterns.Portable.Singletons;
using Patterns.Portable.SQLiteDatabase;
using Transform = UnityEngine.Transform;

namespace Game.Environment.SmartAI.Modules.TameInteraction
{
    public class SummonModule : InteractableObject<SmartAITame>
    {
        public override float InteractTime
        {
            get { return 0.3f; }
        }

        public override bool IsActive
        {
            // A creature that is currently ridden cannot be taken. One without a RideModule always
            // can.
            get { return Entity && Entity.IsTamed && Entity.IsAlive && (!Entity.Entity.FirstOrDefault<RideModule>() || Entity.Entity.FirstOrDefault<RideModule>().IsRidable); }
        }

        public override string MenuName
        {
            get { return "Take";}
        }
               
        public override void Use()
        {
            if (!ItemStorageManager.Instance.inventoryStorage.HasEmptySlot)
            {
                TipsManager.Instance.AddTip("No space in inventory.");
                return;
            }
            var record = DataBaseManager.BalanceDataBase.GetRecord<Animal, UltimateData>(x => x.AnimalId == Entity.Entity.SourceName);
            // Both failures return before anything changes, so the creature stays in the world.
            if (record == null)
            {
                UnityEngine.Debug.LogError("Null Balance");
                return;
            }
            // Health is truncated to int, so 37.8 becomes durability 37.
            ItemStorageManager.Instance.inventoryStorage.Add(new ItemRecord(record.Id, record.Name, 1, durability: (int)Entity.Entity.DamageReciever.Health.CurrentValue));
            SingletonMono<SmartAITameManager>.Instance.RemoveTame(Entity.Entity);
            Entity.Entity.GameDestroy();
        }
    }
}
