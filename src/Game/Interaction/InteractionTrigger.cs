/*
 * Tracks which interactable is closest to this trigger point. Each frame Update gathers modules
 * within Radius from the serialized list, drops inactive ones and picks the nearest. The Closest
 * setter calls Remove on the old pick and Add on the new one. OnInteractionState reports whether
 * anything is in reach, and IsNear lets other code check range.
 */
using Patterns.Portable.Extensions;
using Patterns.Portable.Singletons;
using SciptableObjects.SerializableList;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Interaction
{
    public class InteractionTrigger : SingletonMono<InteractionTrigger>
    {
        public static event Action<bool> OnInteractionState;
        [SerializeField]
        private InteractableList _interactableList;
        [SerializeField]
        private float _interactionRadius = 1f;

        [SerializeField]
        private List<InteractableModule> _near = new List<InteractableModule>();
        private InteractableModule _closest;

        public float Radius => _interactionRadius;
        public Vector3 Center => transform.position;

        public InteractableModule Closest
        {
            get => _closest; private set
            {
                if (value != _closest)
                {
                    if (_closest)
                    {
                        _closest.Remove();
                    }

                    if (value)
                    {
                        value.Add();
                    }

                    // value converts to bool through UnityEngine.Object, so listeners get true for
                    // a live module. Because Update also raises the event, it fires on every
                    // frame, plus once more when the pick changes.
                    OnInteractionState?.Invoke(value);

                    _closest = value;
                }

            }
        }

        private void Update()
        {
            _near.Clear();
            _near.AddRange(_interactableList.GetEnvironment(transform, Radius));
            _near.RemoveAll(x => !x.IsActive);
            Closest = Center.Closest(_near);

            OnInteractionState?.Invoke(Closest != null);
        }

        public bool IsNear(IInteractable interactable)
        {
            // Anything that is not an InteractableModule counts as out of range.
            if ((interactable as InteractableModule) == null)
            {
                return false;
            }
            return _interactableList.IsNear(interactable as InteractableModule, transform.position, Radius);
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.green / 2;
            Gizmos.DrawWireSphere(Center, Radius);
        }
    }
}
