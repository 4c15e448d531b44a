/*
 * Base asset for pickup effects, which are applied from a source object to a target and undone by
 * Revert.
 */
using System;
using UnityEngine;

namespace SciptableObjects.PowerupEffects
{
    public abstract class AbstractEffect : ScriptableObject
    {
        /// <summary>
        /// Because this is static, every effect shares one subscriber list.
        /// </summary>
        public static Action<GameObject, AbstractEffect> OnEffectApplied;
        public abstract void ApplyTo(GameObject source, GameObject go);

        public abstract void Revert();
    }
}
