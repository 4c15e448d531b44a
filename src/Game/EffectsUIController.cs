/*
 * Shows active powerup effects as UI slots. It listens to GameEffectsManager for added and removed
 * effects. For each added effect that implements IEffectDescription it spawns a slot with
 * localized name, description and icon; for a removed effect it despawns the slot whose click data
 * is that effect. Each slot gets UpdateSlot as its callback with the effect as data, and that
 * callback refreshes the description text.
 */
using Patterns.Portable.Singletons;
using Patterns.Portable.UI.UISlot.Modules;
using Patterns.Portable.UI.UIController;
using SciptableObjects.PowerupEffects;
using Plugins.SmartLocalization;
using UnityEngine;

namespace Game
{
    public class EffectsUIController : UIController
    {
        [SerializeField] private SpawnerUIModule _spawner;

        private void Awake()
        {
            // OnDestroy checks the manager still exists before unsubscribing these two handlers.
            AutoMonoSingleton<GameEffectsManager>.Instance.OnAddEffect += Spawn;
            AutoMonoSingleton<GameEffectsManager>.Instance.OnRemoveEffect += Despawn;
        }

        private void OnDestroy()
        {
            if (AutoMonoSingleton<GameEffectsManager>.Instance)
            {
                AutoMonoSingleton<GameEffectsManager>.Instance.OnAddEffect -= Spawn;
                AutoMonoSingleton<GameEffectsManager>.Instance.OnRemoveEffect -= Despawn;
            }
        }

        private void Despawn(SimpleContiniousEffect effect)
        {
            // Compares each slot's OnClickData with the removed effect; if no slot matches,
            // nothing happens.
            var slot = _spawner.GetSlot(x => x.OnClickData as SimpleContiniousEffect == effect);
            if (slot != null)
                _spawner.Despawn(slot);
        }

        private void Spawn(SimpleContiniousEffect effect)
        {
            var data = effect as IEffectDescription;
            // Effects that do not implement IEffectDescription get no slot.
            if (data != null)
            {
                var slot = _spawner.Spawn(null);
                // Clear runs before the slot is filled with text, description, callback and icon.
                slot.Clear();
                // Name and description are looked up under the "Effect." category.
                slot.SetText(LocalizationManager.GetValueWithinCategory("Effect.", data.Name));
                slot.FirstOrCreate<DescriptionUIModule>()
                    .SetDescription(LocalizationManager.GetValueWithinCategory("Effect.", data.Description));
                slot.SetCallback(UpdateSlot, effect);
                slot.SetIcon(data.Icon);
                slot.SetIconColor(Color.white);
            }
        }

        private void UpdateSlot(Patterns.Portable.UI.UISlot.SimpleUISlot slot, object data)
        {
            var effect = data as SimpleContiniousEffect;
            // Both casts are of the same object; the description is read only when the effect cast
            // tests true.
            var effectDescription = data as IEffectDescription;
            
            if (effect)
                slot.FirstOrCreate<DescriptionUIModule>()
                    .SetDescription(LocalizationManager.GetValueWithinCategory("Effect.", effectDescription.Description));
        }
    }
}
