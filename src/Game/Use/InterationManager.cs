/*
 * Runs a timed interaction as a coroutine. It waits InteractTime scaled by Speed and reports
 * progress each frame. It aborts if the player is no longer near the interactable; otherwise it
 * calls Use and raises OnUse. onReturn runs after completion and after an abort, but not when
 * interactable is null.
 */
using Game.Character.PersonEquip;
using Game.Interaction;
using Patterns.Portable.Singletons;
using System;
using System.Collections;
using UnityEngine;

namespace Game.Use
{
    public static class InterationManager
    {
        public static event Action OnUse;
        public static event Action<float> OnUseProgress;
        public static float Speed
        {
            get
            {
                if (EquipController.Instance)
                {
                    var item = EquipController.Instance.GetEquipedSupply();
                    // A positive InteractDiscrease on the equipped supply replaces the default
                    // factor 1. For example, 0.5 turns a 0.3 s interaction into 0.15 s.
                    if (item != null && item.InteractDiscrease > 0)
                    {
                        return EquipController.Instance.GetEquipedSupply().InteractDiscrease;
                    }
                }

                return 1;
            }
        }

        public static IEnumerator DelayedInteraction(IInteractable interactable, Action onReturn)
        {
            if (interactable == null)
            {
                yield break;
            }

            float timer = 0;
            Debug.Log("Interaction Started " + interactable);
            var totalTime = interactable.InteractTime * Speed;
            while (timer < totalTime)
            {
                // Yielding before the checks means at least one frame passes before any progress
                // or abort.
                yield return null;
                if (!InteractionTrigger.Instance.IsNear(interactable))
                {
                    onReturn();
                    Debug.Log("[ScreenUseController] Interaction BREAK " + interactable);
                    yield break;
                }
                timer += Time.deltaTime;
                // Progress can pass 1 on the last frame: a timer of 0.31 over a total of 0.3
                // reports about 1.03.
                OnUseProgress?.Invoke(timer / totalTime);
            }

            // The proximity check is repeated here, because a zero total time skips the loop
            // entirely.
            if (InteractionTrigger.Instance.IsNear(interactable))
            {
                interactable.Use();
                OnUse?.Invoke();
            }
            
            onReturn();
        }

        public static void Clear()
        {
            // Clear only reports zero progress and does not stop a running coroutine.
            OnUseProgress?.Invoke(0);
        }
    }
}
