using UnityEngine;

namespace Patterns.Portable.UI.UIController
{
    /// <summary>
    /// A UI panel that is shown and hidden as a whole. SetActive toggles the panel's GameObject and
    /// then reports the new state through OnActivate.
    /// </summary>
    public class UIController : MonoBehaviour
    {
        public virtual void SetActive(bool state)
        {
            gameObject.SetActive(state);
            OnActivate(state);
        }

        public virtual bool IsActive()
        {
            return gameObject.activeSelf;
        }

        /// <summary>
        /// Called after every SetActive with the new state.
        /// </summary>
        public virtual void OnActivate(bool state)
        {
        }

        /// <summary>
        /// Prepares the panel; a parent controller calls it on its children.
        /// </summary>
        public virtual void Initialize()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }
}
