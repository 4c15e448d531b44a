using UnityEngine;

namespace Patterns.Portable.Cameras
{
    /// <summary>
    /// Moves this object (a camera) to the target's position plus an offset in the target's
    /// space, easing towards it by Smooth per second (0 snaps).
    /// </summary>
    public class FollowTarget : MonoBehaviour
    {
        public Transform Target;
        public Vector3 Offset;
        public float Smooth;

        private void LateUpdate()
        {
            if (Target == null)
            {
                return;
            }
            var needPosition = Target.position + Target.rotation * Offset;
            transform.position = Smooth > 0f
                ? Vector3.Lerp(transform.position, needPosition, Mathf.Clamp01(Smooth * Time.deltaTime))
                : needPosition;
        }
    }
}
