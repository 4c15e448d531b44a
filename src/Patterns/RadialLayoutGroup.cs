/*
 * Arranges the child RectTransforms of a UI object evenly around a circle. It can also turn each
 * child to face along its slot and make child Images into ring slices. Placement, rotation and
 * fill run in that order, both on enable and in each layout-input pass, because placement resets
 * each child's rotation to identity before UpdateRotation may set it. The angular step is MaxAngle
 * minus MinAngle split by the child count, and StartAngle offsets the first slot. Both SetLayout
 * overrides are empty, so all positioning happens during the input passes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Patterns.Portable.Singletons;

namespace Patterns
{
    public class RadialLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// Distance in local units from the group's origin to each child's center; it has no effect
        /// when there is only one child.
        /// </summary>
        public float Radius = 50f;
        [Range(0, 360)]
        public float MinAngle = 0;
        [Range(0, 360)]
        public float MaxAngle = 360;
        [Range(0, 360)]
        public float StartAngle = 0;
        public float Space = 0;
        public bool SyncRotation = false;
        public bool SetFill = false;

        /// <summary>
        /// Chooses the polar-to-cartesian mapping in CalculateRadial: true puts angle 0 at the top,
        /// false puts it on the right.
        /// </summary>
        public bool Clockwise = true;


        protected override void OnEnable()
        {
            base.OnEnable();
            CalculateRadial();
            UpdateRotation();
            UpdateFill();
        }

        public override void SetLayoutHorizontal()
        {

        }



        public override void SetLayoutVertical()
        {


        }

        public override void CalculateLayoutInputVertical()
        {
            CalculateRadial();
            UpdateRotation();
            UpdateFill();
        }

        public override void CalculateLayoutInputHorizontal()
        {
            CalculateRadial();
            UpdateRotation();
            UpdateFill();

        }

        private void CalculateRadial()
        {
            // Releasing every driven property first means children removed since the last pass are
            // no longer locked; the loop then registers the current ones again.
            m_Tracker.Clear();
            if (transform.childCount == 0)
            {
                return;
            }

            // Example: four children over 0 to 360 give a 90 degree step, and MinAngle 0 with
            // MaxAngle 180 gives 45. A childless group has already returned, so the count here is
            // never zero.
            float stepAngle = (MaxAngle - MinAngle) / (transform.childCount);

            for (int i = 0; i < transform.childCount; i++)
            {
                RectTransform child = (RectTransform)transform.GetChild(i);
                if (child != null)
                {

                    // Registering these properties marks them as controlled by this group, so the
                    // Inspector locks them and the layout system owns them.
                    m_Tracker.Add(this, child,
                                                    DrivenTransformProperties.Anchors |
                                                    DrivenTransformProperties.AnchoredPosition |
                                                    DrivenTransformProperties.Pivot |
                                                    DrivenTransformProperties.Rotation);



                    //We're using polar coordinates and converting to cartesian coordinates to determine the position.
                    float posX = (StartAngle + stepAngle * i) * Mathf.Deg2Rad;

                    Vector3 newPos = Vector3.zero;
                    // With StartAngle 0 and a 90 degree step, the clockwise mapping places
                    // children at top, right, bottom, left, and the other mapping at right, top,
                    // left, bottom; the child's own z is kept.
                    if (Clockwise)
                    {
                        newPos = new Vector3(Mathf.Sin(posX), Mathf.Cos(posX), child.localPosition.z);
                    }
                    else
                    {
                        newPos = new Vector3(Mathf.Cos(posX), Mathf.Sin(posX), child.localPosition.z);
                    }

                    // A lone child sits at the center instead of on the circle.
                    if (transform.childCount > 1)
                    {
                        child.localPosition = new Vector3(newPos.x * Radius, newPos.y * Radius, newPos.z);
                    }
                    else
                    {
                        child.localPosition = Vector3.zero;
                    }

                    // Rotation is cleared here so that UpdateRotation, which runs afterwards,
                    // starts from a known state; with SyncRotation off, children stay unrotated.
                    child.localRotation = Quaternion.identity;


                    RectTransform rectTransform = child;

                    // A centered pivot and centered anchors make the computed position refer to
                    // the child's center.
                    Vector2 newVector = new Vector2(0.5f, 0.5f);
                    child.pivot = newVector;
                    newVector = newVector;
                    child.anchorMax = newVector;
                    rectTransform.anchorMin = newVector;
                }
            }


        }

        public void UpdateFill()
        {
            if (!SetFill)
            {
                return;
            }
            // Every child must carry an Image, because the GetComponent result is used without a
            // check.
            for (int i = 0; i < transform.childCount; i++)
            {
                RectTransform child = (RectTransform)transform.GetChild(i);
                if (child != null)
                {
                    Image image = child.GetComponent<Image>();
                    image.type = Image.Type.Filled;
                    image.fillOrigin = 1;

                    // Each slice gets an equal share, so four children get 0.25 each.
                    image.fillAmount = 1f / transform.childCount;

                }
            }
        }

        /// <summary>
        /// Updates the rotation of the children
        /// </summary>
        public void UpdateRotation()
        {
            if (!SyncRotation)
            {
                return;
            }
            // Each child turns by its slot angle plus half of 360 divided by the count. With four
            // children over 0 to 360 and StartAngle 0, child 0 gets 45 degrees and child 1 gets
            // 135. With no children the loop never runs, so a zero count reaches no child.
            float stepAngle = (MaxAngle - MinAngle) / (transform.childCount);
            float step90 = (360f / (transform.childCount));
            for (int i = 0; i < transform.childCount; i++)
            {
                RectTransform child = (RectTransform)transform.GetChild(i);
                if (child != null)
                {
                    child.localRotation = Quaternion.Euler(0, 0, i * stepAngle + StartAngle + step90 / 2);
                }
            }
        }
    }

}
