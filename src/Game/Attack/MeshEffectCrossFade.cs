using System.Collections;
using UnityEngine;

namespace Game.Attack
{
    /// <summary>
    /// Fades a float property (0 off .. 1 full) of the renderers' materials, e.g. the shimmer of
    /// an invulnerable creature.
    /// </summary>
    public class MeshEffectCrossFade : MonoBehaviour
    {
        public Renderer[] Renderers = new Renderer[0];
        public string Property = "_EffectAmount";

        public float Value { get; private set; }

        private IEnumerator _fading;

        /// <summary>
        /// Moves the effect to target over duration seconds; a duration of 0 or less sets it at
        /// once.
        /// </summary>
        public void CrossFade(float target, float duration)
        {
            if (_fading != null)
            {
                StopCoroutine(_fading);
                _fading = null;
            }
            if (duration <= 0 || !gameObject.activeInHierarchy)
            {
                Apply(target);
                return;
            }
            _fading = Fading(target, duration);
            StartCoroutine(_fading);
        }

        private IEnumerator Fading(float target, float duration)
        {
            float start = Value;
            float time = 0;
            while (time < duration)
            {
                time += Time.deltaTime;
                Apply(Mathf.Lerp(start, target, time / duration));
                yield return null;
            }
            Apply(target);
            _fading = null;
        }

        private void Apply(float value)
        {
            Value = value;
            foreach (var item in Renderers)
            {
                if (item == null)
                {
                    continue;
                }
                foreach (var material in item.materials)
                {
                    material.SetFloat(Property, value);
                }
            }
        }
    }
}
