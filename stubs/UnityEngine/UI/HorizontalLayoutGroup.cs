// Stand-in for Unity's UnityEngine.UI.HorizontalLayoutGroup: lines up the active children left to right.
namespace UnityEngine.UI
{
    /// <summary>
    /// Places each active child after the previous one by its rect width plus spacing. Unity does this in the
    /// canvas rebuild before a frame is drawn; here it runs in LateUpdate.
    /// </summary>
    public class HorizontalLayoutGroup : LayoutGroup
    {
        public float spacing;

        public override void CalculateLayoutInputVertical() { }

        public override void SetLayoutHorizontal()
        {
            float x = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf) continue;
                var width = child is RectTransform r ? r.rect.width : 0;
                child.localPosition = new Vector3(x + width / 2, child.localPosition.y, child.localPosition.z);
                x += width + spacing;
            }
        }

        public override void SetLayoutVertical() { }

        void LateUpdate() => SetLayoutHorizontal();
    }
}
