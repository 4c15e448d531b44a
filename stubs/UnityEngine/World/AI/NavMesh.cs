// Stand-in for Unity's UnityEngine.AI NavMesh queries and path types: all space counts as walkable,
// so a sample lands on the point asked for (on the ground for the Walkable area) and a path is the straight line to its end.
using System.Linq;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public struct OffMeshLinkData
    {
        public Vector3 endPos { get; set; }
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] _corners = new Vector3[0];
        public Vector3[] corners => (Vector3[])_corners.Clone();
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>Every point is on the mesh: the hit is the source position itself, except that the Walkable area
        /// (mask bit 1) is baked on the ground: within maxDistance above or below, a point lands on the highest top of
        /// the solid colliders of the Default layer (bodies that move, with a Rigidbody or an agent, are not ground).</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            Vector3 position = sourcePosition;
            if ((areaMask & 1) != 0)
            {
                var ground = Physics.RaycastAll(sourcePosition + Vector3.up * maxDistance, Vector3.down, 2 * maxDistance, 1, QueryTriggerInteraction.Ignore)
                    .Where(h => h.collider.attachedRigidbody == null && h.collider.GetComponentInParent<NavMeshAgent>() == null).ToArray();
                if (ground.Length > 0) position = ground[0].point;
            }
            hit = new NavMeshHit { position = position };
            return true;
        }
    }
}
