namespace Game.Constants
{
    /// <summary>
    /// Workbench kind a recipe needs (CraftPivot.WorkbenchType, a byte): 0 is crafting by hand,
    /// 6 the building menu; the kinds between are the placeable benches.
    /// </summary>
    public enum Workbench : byte
    {
        Hand = 0,
        CraftingTable = 1,
        Campfire = 2,
        Furnace = 3,
        Anvil = 4,
        Loom = 5,
        Building = 6
    }
}
