namespace HelperSystem.Data
{
    /// <summary>
    /// Id of a helper message; conditions, actions and the message config are matched by it, and
    /// shown ids are saved by name.
    /// </summary>
    public enum HelperMessageType
    {
        TutorialPhase1,
        TutorialPhase2,
        TutorialPhase3,
        TutorialPhase4,
        TutorialOpenCraft,
        TutorailEquipItem,
        TutorialAttack,
        TutorialInteraction,
        GoalOpenInventory,
        GoalOpenMap,
        OpenHud,
        InventoryOpened,
        InventoryOpenEat,
        InventoryOpenWeapons,
        InventoryOpenConstructions,
        HasItemToEquip,
        CraftSelectItem,
        CraftStartCraft,
        CraftTakeCrafted,
        StoreOpened,
        BuildMenuOpen,
        BedPicked,
        RoofPicked,
        WallPicked,
        RunButton,
        CrouchButton,
        PlayerLevelUp,
        PlayerUnderwater,
        StatsLowFood,
        StatsLowWater,
        StatsLowEnergy,
        StatsLowWarm,
        WorkbenchEatPlaced,
        WorkbenchSmithyPlaced,
        WorkbenchStonePlaced,
        WorkbenchWoodPlaced,
        DetectResource,
        EquipBow,
        EquipFishingRod,
        EquipBucket,
        FishingTap,
        FishingSwipe
    }
}
