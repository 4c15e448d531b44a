/*
 * Axis-aligned box around a transform, used to test positions and to pick random points. It takes
 * its size from lossyScale and its centre from the position offset by Pivot scaled by lossyScale.
 * Rotation is ignored.
 */
using UnityEngine;
using Patterns.Portable.Extensions;
namespace Systems.SoundSystem
{
    public class GameZone : MonoBehaviour
    {
        public Vector3 Pivot;

        public Bounds Bounds;

        [ContextMenu("InitializeBounds")]
        public void InitializeBounds()
        {
            // Example: position (10,0,0), lossyScale (4,2,4) and Pivot (0.5,0,0) give centre
            // (12,0,0).
            Bounds.center = transform.position + Vector3.Scale(Pivot, transform.lossyScale);
            Bounds.size = transform.lossyScale;
        }

        public bool Check(Vector3 position)
        {
            return Bounds.Contains(position);
        }

        public void OnValidate()
        {
            InitializeBounds();
        }

        public Vector3 GetRandomPosition()
        {
            return Bounds.min.Random(Bounds.max);
        }
    }
}
