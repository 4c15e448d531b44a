/*
 * Base for helper actions. Subclasses implement Execute and set _messageType and OnCompleteAction.
 * They read their message configuration through GetData and report completion with
 * RaiseOnCompleteAction, which passes the message id to the callback.
 */
using System;
using System.Collections.Generic;
using HelperSystem.Data;
using HelperSystem.Interfaces;
using UnityEngine;

namespace HelperSystem
{
    public abstract class AbstractHelperAction : IHelperUnit
    {
        public abstract void Execute();

        protected Action<HelperMessageType> OnCompleteAction;

        protected HelperMessageType _messageType;
        protected HelperMessageData GetData()
        {
            return HelperController.Instance.GetConfiguration(HelperMessageId);
        }

        public HelperMessageType HelperMessageId
        {
            get => _messageType;
        }

        protected void RaiseOnCompleteAction()
        {
            if (OnCompleteAction != null)
            {
                OnCompleteAction(HelperMessageId);
            }
        }

        List<int> _showedEvents = new List<int>();
        /// <summary>
        /// Adds internalID to _showedEvents only the first time it is seen. The list lives on each
        /// instance, so separate action objects keep their own record of ids.
        /// </summary>
        protected void SendOneTimeAnalyticEvent(int internalID, string category, string action, string label)
        {
            if (!_showedEvents.Contains(internalID))
            {
                _showedEvents.Add(internalID);
            }
        }
    }
}
