/*
 * Base for helper conditions: each subclass sets the message id it guards and answers IsAvailable
 * with whether that message may be shown now.
 */
using HelperSystem.Data;
using HelperSystem.Interfaces;
using UnityEngine;

namespace HelperSystem
{
    public abstract class AbstractHelperCondition : IHelperUnit
    {
        public abstract bool IsAvailable();
        protected HelperMessageType _messageType;
        public HelperMessageType HelperMessageId
        {
            get => _messageType;
            protected set => _messageType = value;
        }
    }
}
