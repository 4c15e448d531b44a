/*
 * Subscribes to a trigger condition while this component is enabled, and applies the effect from
 * this object to the object of each reported collider.
 */
using SciptableObjects.PowerupEffects;
using UnityEngine;
using Patterns.Portable.GameConditions;

public class EffectApplier : MonoBehaviour
    {
        public AbstractEffect _effect;
        

        public AbstractCondition _condition;

        /// <summary>
        /// The lookup is cached after first use and searches this object first, then its children.
        /// </summary>
        public AbstractCondition Condition =>
            _condition ? _condition : (_condition = GetComponent<AbstractCondition>() is var own && own ? own :
                                                    GetComponentInChildren<AbstractCondition>());

        void OnEnable()
        {
            Condition.OnCall += Apply;
        }


        void OnDisable()
        {
            Condition.OnCall -= Apply;
        }

        /// <summary>
        /// The condition must pass a Collider, because the target is that collider's game object.
        /// </summary>
        void Apply(object obj)
        {
            _effect.ApplyTo(gameObject, (obj as Collider).gameObject);
        }
    }
