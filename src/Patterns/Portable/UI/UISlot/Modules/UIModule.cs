using Patterns.Modularity;

namespace  Patterns.Portable.UI.UISlot.Modules
{
    /// <summary>
    /// A part of a SimpleUISlot (price, timer, fill bar, drop target...). The slot collects its
    /// modules and clears them with itself, so a pooled slot comes back blank.
    /// </summary>
    public abstract class UIModule : MonoModule<SimpleUISlot>
    {
        /// <summary>
        /// Editor hook that fills serialized references.
        /// </summary>
        protected virtual void Reset()
        {
        }

        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Puts the module back to its empty state.
        /// </summary>
        public abstract void Clear();
    }
}
