using UnityEngine;

namespace SciptableObjects.PowerupEffects
{
    /// <summary>
    /// A continuous effect that acts on the target object only; the source is ignored. Subclasses
    /// pick what they need from the target in ApplyTo(go).
    /// </summary>
    public abstract class SimpleContiniousEffect : AbstractContiniousEffect
    {
        public GameObject Target { get; private set; }

        public override void ApplyTo(GameObject source, GameObject go)
        {
            base.ApplyTo(source, go);
            ApplyTo(go);
        }

        public virtual void ApplyTo(GameObject go)
        {
            Target = go;
        }

        public override void Exit()
        {
            Target = null;
        }
    }
}
