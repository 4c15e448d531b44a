// Stand-in for Unity's UnityEngine.RectTransform and its DrivenRectTransformTracker (plain rect math, no drawing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A Transform with anchors, pivot and size. The rect's size is sizeDelta plus the anchors' share
    /// of the parent's rect; anchoredPosition is localPosition measured from the anchor reference point.
    /// </summary>
    public class RectTransform : Transform
    {
        static readonly Vector2 Half = new Vector2(0.5f, 0.5f);
        Vector2 _anchorMin = Half, _anchorMax = Half, _pivot = Half;

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        // Changing anchors or pivot keeps anchoredPosition, moving the local position, as Unity does.
        public Vector2 anchorMin { get => _anchorMin; set { var a = anchoredPosition; _anchorMin = value; anchoredPosition = a; } }
        public Vector2 anchorMax { get => _anchorMax; set { var a = anchoredPosition; _anchorMax = value; anchoredPosition = a; } }
        public Vector2 pivot { get => _pivot; set { var a = anchoredPosition; _pivot = value; anchoredPosition = a; } }

        public Rect rect
        {
            get
            {
                var parentSize = parent is RectTransform p ? p.rect.size : Vector2.zero;
                var size = sizeDelta + Vector2.Scale(_anchorMax - _anchorMin, parentSize);
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 anchoredPosition
        {
            get { var r = AnchorReference(); var l = localPosition; return new Vector2(l.x - r.x, l.y - r.y); }
            set { var r = AnchorReference(); localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z); }
        }

        // The point between the anchors, weighted by the pivot, in the parent's local space.
        Vector2 AnchorReference()
        {
            if (!(parent is RectTransform p)) return Vector2.zero;
            var pr = p.rect;
            float ax = _anchorMin.x + (_anchorMax.x - _anchorMin.x) * _pivot.x;
            float ay = _anchorMin.y + (_anchorMax.y - _anchorMin.y) * _pivot.y;
            return new Vector2(pr.x + ax * pr.width, pr.y + ay * pr.height);
        }
    }

    [Flags]
    public enum DrivenTransformProperties
    {
        None = 0,
        AnchoredPositionX = 2, AnchoredPositionY = 4, AnchoredPosition = 6,
        Rotation = 16,
        AnchorMinX = 256, AnchorMinY = 512, AnchorMaxX = 1024, AnchorMaxY = 2048, Anchors = 3840,
        PivotX = 16384, PivotY = 32768, Pivot = 49152,
    }

    /// <summary>Records which rect transforms a layout drives (Unity uses it to lock editor fields).</summary>
    public struct DrivenRectTransformTracker
    {
        List<(Object driver, RectTransform target, DrivenTransformProperties props)> _driven;

        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties)
        {
            (_driven ??= new List<(Object, RectTransform, DrivenTransformProperties)>()).Add((driver, rectTransform, drivenProperties));
        }

        public void Clear() => _driven?.Clear();
    }
}
