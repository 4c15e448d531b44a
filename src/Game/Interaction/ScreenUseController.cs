/*
 * Runs timed hold-to-use interactions. Interact starts a coroutine that reports progress from 0 to
 * 1 over the interactable's time. It cancels if the player leaves the range of InteractionTrigger,
 * and it calls Use at the end only when the player is still in range. CanInteract picks an active
 * interactable under a screen point. The running coroutine is kept in a static field, so only one
 * interaction runs at a time.
 */
using Game.Character.PersonEquip;
using Game.DataBase.Classes;
using Patterns.Portable.Singletons;
using Patterns.Portable.UI.UISlot;
using System;
using System.Collections;
using UnityEngine;

namespace Game.Interaction
{
    public class ScreenUseController : SingletonMono<ScreenUseController>
    {
        public static event Action<float> OnUseProgress;

        private IInteractable _lastInteractionObject;
        /// <summary>
        /// Non-null only while DelayedInteraction runs; it is reset to null at its end or by Clear.
        /// </summary>
        private static IEnumerator _pickup;

        public void Use(IInteractable interactable)
        {
            Interact(interactable);
        }

        public void Interact(IInteractable interactableObject)
        {
            // Switching to a different target cancels the running interaction and resets progress
            // to 0. Asking again for the same target while it runs is ignored instead of
            // restarting it.
            if (interactableObject != _lastInteractionObject)
            {
                Clear();
            }

            if (_pickup != null || interactableObject == null)
            {
                return;
            }                

            _lastInteractionObject = interactableObject;

            Debug.Log($"[ScreenUseContoller] Interact {interactableObject}" + interactableObject.ToString());

            _pickup = DelayedInteraction(interactableObject);
            StartCoroutine(_pickup);
        }

        private void Clear()
        {
            if (_pickup != null)
            {
                StopCoroutine(_pickup);
                _pickup = null;
            }

            _lastInteractionObject = null;

            OnUseProgress?.Invoke(0);
        }

        public IInteractable CanInteract(Vector3 pos)
        {
            if (!Camera.main)
            {
                return null;
            }

            // The ray length equals the trigger radius, and the mask 1 << 29 limits hits to layer
            // 29. The first active interactable found among the hits is returned, searching upward
            // from each collider.
            var hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(pos), SingletonMono<InteractionTrigger>.Instance.Radius, 1 << 29);
            foreach (var hit in hits)
            {
                var distanceInteractable = hit.collider.GetComponentInParent<IInteractable>();
                if (distanceInteractable == null)
                {
                    continue;
                }

                if (!distanceInteractable.IsActive)
                {
                    continue;
                }

                return distanceInteractable;
            }

            return null;
        }

        private IEnumerator DelayedInteraction(IInteractable interactable)
        {
            if (interactable == null)
            {
                yield break;
            }

            var timer = 0f;

            Debug.Log("Interaction Started " + interactable);
            var totalTime = interactable.InteractTime;

            if (interactable is GameInteractables.DropInteractable && SingletonMono<EquipController>.Instance)
            {
                Supply supply = SingletonMono<EquipController>.Instance.GetEquipedSupply(null);
                if (supply != null)
                {
                    // Меняем период взаимодействия
                    if (supply.InteractDiscrease > 0)
                    {
                        // Example: InteractTime 4 with InteractDiscrease 0.5 gives 2 seconds; a
                        // value of 0 or less leaves the time unchanged.
                        totalTime *= SingletonMono<EquipController>.Instance.GetEquipedSupply(null).InteractDiscrease;
                    }
                }
            }

            // Progress is timer / totalTime after each frame, so 1 s into 2 s reports 0.5. With a
            // totalTime of 0 the loop is skipped and Use can run at once.
            while (timer < totalTime)
            {
                yield return null;

                if (!SingletonMono<InteractionTrigger>.Instance.IsNear(interactable))
                {
                    Clear();
                    Debug.Log("[ScreenUseController] Interaction BREAK " + interactable);
                    break;
                }

                timer += Time.deltaTime;

                OnUseProgress?.Invoke(timer / totalTime);
            }

            // Range is checked again so that a loop broken off by leaving range never reaches Use.
            if (SingletonMono<InteractionTrigger>.Instance.IsNear(interactable))
            {
                interactable.Use();
            }

            _pickup = null;
        }
    }
}
