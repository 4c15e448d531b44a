/*
 * Action names shared by signal senders, EventAggregator and the quest observers, which compare
 * incoming action strings against these exact values.
 */
namespace Systems.QuestSystem.Events
{
    public static class EventConstants
    {
        public class Craft
        {
            /// <summary>
            /// EventAggregator keys a craft event by the action text plus the item ID, so this
            /// action with item 12 is stored as CompleteCraft12.
            /// </summary>
            public const string CRAFT_OBJECT = "CompleteCraft";
            public const string CANCEL_CRAFT = "CancelCraft";

            /// <summary>
            /// HasWorkbenchObserver builds its target event from this text plus the workbench type,
            /// a bar and the level, e.g. AddWorkbench3|2.
            /// </summary>
            public const string ADD_WORKBENCH = "AddWorkbench";
            public const string REMOVE_WORKBENCH = "RemoveWorkbench";
        }

        public class Player
        {
            public const string GET_LEVEL = "GetLevel";
            public const string INVENTORY_ADD = "InventoryAdd";
            public const string PLACE_ITEM = "PlaceItem";
            /// <summary>
            /// Same text as Inventory.EQUIP_ITEM, so a comparison against either constant matches
            /// the same events.
            /// </summary>
            public const string EQUIP_ITEM = "EquipItem";
            public const string EAT = "Eat";
            public const string SLEEP = "Sleep";
            public const string TAME = "Tame";
            public const string MADNESS = "Madness";
            public const string FEED = "Feed";
        }

        public class Inventory
        {
            public const string GET_ITEM = "GetItem";
            public const string USE_ITEM = "UseItem";
            public const string EQUIP_ITEM = "EquipItem";
        }

        public class Attack
        {
            public const string ATTACK = "Attack";
        }

        public class UI
        {
            public const string OPEN_MENU = "OpenMenu";
        }
    }
}
