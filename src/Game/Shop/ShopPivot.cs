/*
 * One shop record from the balance table; the thousands part of ShopId picks the tab it appears
 * on.
 */
using System;

namespace Game.Shop
{
    public class ShopPivot
    {
        public int ShopId { get; set; }
        public string ShopName { get; set; }
        public string IconName { get; set; }
        public int Cost { get; set; }
        public int SaleCost { get; set; }
        public int MultipleBuy { get; set; }
        public string Description { get; set; }
        public float Timer { get; set; }
        public string Active { get; set; }
        /// <summary>
        /// The check ignores case, so "TRUE" and "true" both count, and null counts as inactive.
        /// </summary>
        public bool IsActive => string.Equals(Active, "TRUE", StringComparison.CurrentCultureIgnoreCase);
        public string InAppIndificator { get; set; }
    }
}
