/*
 * Names the game events the helper tracks. HelperEventListener records each one at most once,
 * either from a probe it polls or from a game callback, and conditions wait for the ones they
 * list.
 */
namespace HelperSystem.Data
{
    /// <summary>
    /// Game events the helper listens for; conditions wait until the events they list were
    /// received.
    /// </summary>
    public enum HelperEventType
    {
        TutorialPhase1,
        TutorialPhase2,
        TutorialPhase3,
        TutorialPhase4,
        InterfaceHudOpen,
        InterfaceInventoryOpen,
        InterfaceCraftOpen,
        InterfaceStoreOpen,
        InventoryHasEquipableItem,
        EquipMeleeWeapon,
        WeaponBowEquiped,
        WeaponFishingRodEquiped,
        WeaponBucketEquiped,
        CraftItemSelected,
        CraftFinished,
        AbleToInteract,
        InteractionHasTarget,
        Run,
        Crouch,
        PlayerLevelUp,
        /// <summary>
        /// Added along with PlayerLevelUp whenever the reported level is 3 or more, so a report of
        /// level 5 also adds it.
        /// </summary>
        LevelUp3,
        LevelUp5,
        StatsLowFood,
        StatsLowWater,
        StatsLowEnergy,
        WorkbenchEatPlaced,
        WorkbenchSmithyPlaced,
        WorkbenchStonePlaced,
        WorkbenchWoodPlaced,
        FishingTap,
        FishingSwipe
    }
}
