/*
 * Plain data holder for a discount coupon: activation time, discount value and display texts.
 */
using System;

namespace Game.Shop
{
    public class ShopCoupon
    {
        public DateTime ActivatedTime;
        public float Discount { get; set; }
        public string DisplayDiscount { get; set; }
        public string DisplayName { get; set; }
    }
}
