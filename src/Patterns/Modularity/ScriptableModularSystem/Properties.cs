/*
 * Named serializable properties whose runtime Value is kept out of serialization. Each type's
 * Execute resets that value: an event clears to false, a float to -1, and a trigger goes back to
 * its serialized default.
 */
using System;
using Patterns.Modularity.ScriptableModularSystem;
using Patterns.Portable.SimpleStateMachine;
using UnityEngine;




namespace Patterns.Modularity.ScriptableModularSystem {
    [Serializable]
    public class PropertyBase
    {
        public string Name;

        public PropertyBase()
        {
            // A new property is named "Default" until Initialize renames it.
            Name = "Default";
        }

        public void Initialize(string properyName)
        {
            Name = properyName;
        }
    }

    [Serializable]
    public abstract class Property<T> : PropertyBase, IExecutable
    {
        [SerializeField]
        protected T DefaultValue;
        [NonSerialized]
        T _value;

        public T Value { get { return _value; } set { _value = value; } }

        public abstract void Execute();
    }



    public class EventProperty : Property<bool>
    {
        public override void Execute()
        {
            Value = false;
        }

        public static EventProperty FromPropertyBase(PropertyBase obj)
        {
            return new EventProperty();
        }
    }

    public class FloatProperty : Property<float>
    {
        public override void Execute()
        {
            Value = -1f;
        }
    }

    public class TriggerProperty : Property<bool>
    {
        public override void Execute()
        {
            Value = DefaultValue;
        }
    }
}
