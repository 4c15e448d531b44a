namespace Game.Constants
{
    /// <summary>
    /// How a weapon attacks; a supply shares the attack type of the weapon that fires it.
    /// </summary>
    public enum AttackType
    {
        Melee = 0,
        Spear = 1,
        Pickaxe = 2,
        Torch = 3,
        Bow = 4,
        Crossbow = 5,
        ShootOneHand = 6,
        Fishing = 7
    }
}
