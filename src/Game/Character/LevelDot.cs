/*
 * A level/value point that converts implicitly to a Unity Keyframe, with Level as the time and
 * Value as the value.
 */
using UnityEngine;

namespace Game.Character
{
    public class LevelDot
    {

        public LevelDot() { }
        public LevelDot(float level, float value)
        {
            Level = level;
            Value = value;
        }

        public float Level { get; set; }
        public float Value { get; set; }

        public static implicit operator Keyframe(LevelDot dot) => new Keyframe(dot.Level, dot.Value);
    }
}
