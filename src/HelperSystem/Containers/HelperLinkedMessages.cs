/*
 * Holds a fixed table that maps each workbench-placed message to the inventory-open messages
 * linked to it, and looks up that list by message type.
 */
using System.Collections.Generic;
using HelperSystem.Data;

namespace HelperSystem.Containers
{
    public static class HelperLinkedMessages
    {
        static List<LinkedMessage> _messages = new List<LinkedMessage>()
        {
            new LinkedMessage()
            {
                MessageType = HelperMessageType.WorkbenchEatPlaced,
                LinkedMessages = new List<HelperMessageType>()
                {
                    HelperMessageType.InventoryOpenEat
                }
            },
            new LinkedMessage()
            {
                MessageType = HelperMessageType.WorkbenchSmithyPlaced,
                LinkedMessages = new List<HelperMessageType>()
                {
                     HelperMessageType.InventoryOpenWeapons
                }
            },
            new LinkedMessage()
            {
                MessageType = HelperMessageType.WorkbenchWoodPlaced,
                LinkedMessages = new List<HelperMessageType>()
                {
                     HelperMessageType.InventoryOpenConstructions
                }
            },
        };

        public static List<HelperMessageType> GetLinkedMessages(HelperMessageType message)
        {
            // List.Find returns the first entry with a matching MessageType, or null when none
            // matches. In that case the method returns null rather than an empty list.
            var findedMessages = _messages.Find(msg => msg.MessageType == message);
            if (findedMessages != null)
            {
                // The stored list itself is returned, so a caller that changes it changes the
                // table for every later lookup.
                return findedMessages.LinkedMessages;
            }
            return null;
        }

        internal class LinkedMessage
        {
            public HelperMessageType MessageType;
            public List<HelperMessageType> LinkedMessages;
        }
    }
}
