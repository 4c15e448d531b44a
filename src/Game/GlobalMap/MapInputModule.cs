/*
 * Pans and zooms the map camera from touch axes. Each frame, Update feeds the pinch axis into
 * SetHieght, which stores the zoom as a percentage in Hieght and pushes FollowTarget back by the
 * resulting height. When no pinch is in progress, drag input is added to NeedPosition, clamped,
 * and written to LookRoot. SetFocus replaces only x and z of NeedPosition, so the next unpinched
 * frame moves the camera there. OnEnable re-reads LookRoot so that a position set elsewhere is not
 * overwritten by a stale NeedPosition.
 */
using Patterns;
using Patterns.Portable.Cameras;
using Patterns.Portable.CNControls.Scripts.CnInputSystem;
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;
using Patterns.RangedFloat;
using System;
using UnityEngine;

namespace Game.GlobalMap
{
    public class MapInputModule : MonoBehaviour
    {
        public Transform LookRoot;
        public FollowTarget FollowTarget;
        public static event Action<float> OnHeightChange;

        public string PinchAxis = "Map Pinch";
        public string Horizontal = "Map Screen Touch X";
        public string Vertical = "Map Screen Touch Y";
        public float Sens = 10f;
        public Vector3 ClampRoot = new Vector3(-200f, 0f,0f);
        public Vector3 ClampSize = new Vector3(3000f, 10000f, 2500f);

        private Vector3 NeedPosition = new Vector3(200f, 1400f, 1900f);
        public RangedFloatValue Hieght = new RangedFloatValue(min: 200f, max: 1200f, value: 1200);



        public void SetFocus(Vector3 target)
        {
            NeedPosition.x = target.x;
            NeedPosition.z = target.z;
        }

        public void SetHieght(float v)
        {
            // Listeners are invoked before the assignment, so they receive the new value while
            // Hieght still holds the old one. The event fires only when the value actually
            // changes.
            if (Hieght.Percents != v)
            {
                OnHeightChange?.Invoke(v);
            }

            Hieght.Percents = v;
            // The offset points backwards along -forward by the current height, so a larger zoom
            // value moves the camera farther from LookRoot.
            FollowTarget.Offset = -Vector3.forward * Hieght.CurrentValue;
        }

        private void OnEnable()
        {
            NeedPosition = LookRoot.transform.position;
        }

        private void OnDisable()
        {
         
        }

        public void Update()
        {
            SetHieght(Hieght.Percents + CnInputManager.GetAxis(PinchAxis) * Time.deltaTime * 100);

            // Panning is skipped on any frame with pinch input, so a zoom gesture never drags the
            // map as well.
            if (CnInputManager.GetAxis(PinchAxis) == 0)
            {
                // The step is Sens times the axis value per frame, with no deltaTime factor, so
                // pan speed depends on frame rate.
                NeedPosition += -CnInputManager.GetAxis(Vertical) * Vector3.forward * Sens;
                NeedPosition += -CnInputManager.GetAxis(Horizontal) * Vector3.right * Sens;
                NeedPosition = Patterns.Base.Clamp(NeedPosition, ClampRoot, ClampSize);
                LookRoot.transform.position = NeedPosition;
            }
        }
    }
}
