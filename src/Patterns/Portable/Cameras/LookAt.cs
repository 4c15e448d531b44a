using System;
using UnityEngine;

namespace Patterns.Portable.Cameras
{
    /// <summary>
    /// Keeps this object turned towards a target (e.g. a world-space label facing the camera).
    /// While it has no target it asks for one through OnTargetRequest every frame.
    /// </summary>
    public class LookAt : MonoBehaviour
    {
        public static event Action<LookAt> OnTargetRequest;

        public Transform TargetTargetTransform;

        /// <summary>
        /// Turns the back to the target instead, which is how a UI plane faces a camera.
        /// </summary>
        public bool Inverse = true;

        private void LateUpdate()
        {
            if (TargetTargetTransform == null)
            {
                OnTargetRequest?.Invoke(this);
                if (TargetTargetTransform == null)
                {
                    return;
                }
            }

            var direction = Inverse
                ? transform.position - TargetTargetTransform.position
                : TargetTargetTransform.position - transform.position;
            if (direction.sqrMagnitude > 0f)
            {
                transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
            }
        }
    }
}
