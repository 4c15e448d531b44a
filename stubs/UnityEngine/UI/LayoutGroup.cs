// Stand-in for Unity's UnityEngine.UI LayoutGroup (the base that custom layouts override; laid out each LateUpdate).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Subclasses compute the layout of their children in the Calculate/Set methods. Unity calls those
    /// from its canvas rebuild; here they run in LateUpdate.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        protected DrivenRectTransformTracker m_Tracker;

        public virtual void CalculateLayoutInputHorizontal() { }
        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        /// <summary>Unity lays the group out in the canvas rebuild before a frame is drawn; here in LateUpdate.</summary>
        void LateUpdate()
        {
            CalculateLayoutInputHorizontal();
            CalculateLayoutInputVertical();
            SetLayoutHorizontal();
            SetLayoutVertical();
        }

        protected override void OnDisable()
        {
            m_Tracker.Clear();
            base.OnDisable();
        }
    }
}
