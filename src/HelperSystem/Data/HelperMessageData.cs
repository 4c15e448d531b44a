using UI.Helper;
using UI.Gestures;
using UnityEngine;
using System;

namespace HelperSystem.Data
{
    /// <summary>
    /// Serializable configuration for one message: text, typing speed, position, and optional
    /// highlight and gesture.
    /// </summary>
    [Serializable]
    public class HelperMessageData : HelperSystem.Interfaces.IHelperUnit
    {
        public HelperMessageType MessageID;
        public HelperUIPositionType PositionID;

        public float TypingSpeed;

        public string LocalizationKey;
        public string Hint;

        public bool IsHighlightActive;
        public Vector2 HighlightOffset;
        public Vector2 HighlightScale;

        public bool IsGestureActive;
        public GestureManager.GestureType Gesture;
        public Vector2 GestureOffset;

        /// <summary>
        /// Exposes MessageID through the shared interface, so configuration lookups match on this
        /// field. Not written to the config xml, which holds MessageID.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public HelperMessageType HelperMessageId { get => MessageID; private set => MessageID = value; }
    }
}
