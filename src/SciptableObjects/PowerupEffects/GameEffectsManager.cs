using System;
using System.Collections.Generic;
using System.Linq;
using Patterns.Portable.Singletons;

namespace SciptableObjects.PowerupEffects
{
    /// <summary>
    /// Runs the active continuous effects: each frame every effect executes until it is
    /// complete, then it exits and is removed. An effect applied again while active is not added
    /// twice.
    /// </summary>
    public class GameEffectsManager : AutoMonoSingleton<GameEffectsManager>
    {
        private readonly List<AbstractContiniousEffect> _effects = new List<AbstractContiniousEffect>();

        public event Action<SimpleContiniousEffect> OnAddEffect;
        public event Action<SimpleContiniousEffect> OnRemoveEffect;

        public IReadOnlyList<AbstractContiniousEffect> Effects => _effects;

        public void AddEffect(AbstractContiniousEffect effect)
        {
            if (effect == null || _effects.Contains(effect))
            {
                return;
            }
            _effects.Add(effect);
            OnAddEffect?.Invoke(effect as SimpleContiniousEffect);
        }

        public void RemoveEffect(AbstractContiniousEffect effect)
        {
            if (effect == null || !_effects.Remove(effect))
            {
                return;
            }
            effect.Exit();
            OnRemoveEffect?.Invoke(effect as SimpleContiniousEffect);
        }

        public AbstractContiniousEffect GetEffect(Func<AbstractContiniousEffect, bool> predicate)
        {
            return _effects.FirstOrDefault(predicate);
        }

        private void Update()
        {
            // A copy, because an effect may finish, or add another effect, while it executes.
            foreach (var effect in _effects.ToArray())
            {
                if (effect == null)
                {
                    _effects.Remove(effect);
                    continue;
                }
                if (effect.IsComplete)
                {
                    RemoveEffect(effect);
                    continue;
                }
                effect.Execute();
            }
        }
    }
}
