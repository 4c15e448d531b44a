/*
 * Data row for one purchase outcome: an action key plus item name, count and chance.
 */
namespace Game.Shop
{
    public class ShopBalance
    {
        public int ShopId { get; set; }
        public string ItemName { get; set; }
        public int ItemCount { get; set; }
        public float Chance { get; set; }
        public string ShopKey { get; set; }
    }
}
