using Game.DataBase.Classes;
using SciptableObjects.Buildings;
using UnityEngine;

namespace Game.BuildSystem
{
    /// <summary>
    /// One placement in progress: the piece, the ray it follows, what pays for it (a recipe or an
    /// inventory record) and the carcass dot it currently snaps to.
    /// </summary>
    [System.Serializable]
    public class PlacingData
    {
        /// <summary>
        /// A dot farther than this from the aimed point is not snapped to.
        /// </summary>
        public const float SnapDistance = 3f;

        private readonly BuildController _controller;
        private BuildState _buildState = BuildState.Active;

        public BuildObject BuildObject;
        public Transform RaycastRoot;
        public CraftPivot CraftPivot;
        public ItemRecord ItemRecord;

        public BuildData ConnectionRoot;
        public CarcassDot ConnectionDot;
        public Quaternion AdditiveRotation = Quaternion.identity;

        public PlacingData(BuildController controller, Transform raycastRoot, BuildObject buildObject, CraftPivot pivot)
        {
            _controller = controller;
            RaycastRoot = raycastRoot;
            BuildObject = buildObject;
            CraftPivot = pivot;
        }

        public PlacingData(BuildController controller, Transform raycastRoot, BuildObject buildObject, ItemRecord record)
        {
            _controller = controller;
            RaycastRoot = raycastRoot;
            BuildObject = buildObject;
            ItemRecord = record;
        }

        public bool IsConnected => ConnectionRoot != null && ConnectionDot != null;

        /// <summary>
        /// Only pieces with their own carcass (BuildData) may start a new grid on free ground.
        /// </summary>
        public bool CanBeRoot => BuildObject is BuildData;

        /// <summary>
        /// Tints the piece green while it can be placed and red when it cannot; Builded restores
        /// its own materials.
        /// </summary>
        public BuildState BuildState
        {
            get => _buildState;
            set
            {
                if (_buildState == value)
                {
                    return;
                }
                _buildState = value;
                var effector = _controller != null ? _controller.BuildEffector : null;
                if (effector == null)
                {
                    return;
                }
                switch (value)
                {
                    case BuildState.Active:
                        effector.SetColor(Color.green);
                        break;
                    case BuildState.Error:
                        effector.SetColor(Color.red);
                        break;
                    case BuildState.Builded:
                        effector.RevertToDefault();
                        break;
                }
            }
        }

        /// <summary>
        /// Picks, among the carcass dots of the given pieces that accept this piece's type, the
        /// free one nearest to nearVector and within SnapDistance; clears the connection when none
        /// fits.
        /// </summary>
        public void UpdateConnectings(BuildObject[] buildObjects, Vector3 nearVector)
        {
            ConnectionRoot = null;
            ConnectionDot = null;
            if (buildObjects == null || BuildObject == null)
            {
                return;
            }

            float best = SnapDistance * SnapDistance;
            foreach (var candidate in buildObjects)
            {
                var root = candidate as BuildData;
                if (root == null || root == BuildObject || root.CarcassAsset == null || root.CarcassAsset.Dots == null)
                {
                    continue;
                }

                foreach (var dot in root.GetPoint(BuildObject.BuildType))
                {
                    Vector3 position = DotPosition(root, dot);
                    float distance = (position - nearVector).sqrMagnitude;
                    if (distance < best && IsFree(buildObjects, position))
                    {
                        best = distance;
                        ConnectionRoot = root;
                        ConnectionDot = dot;
                    }
                }
            }
        }

        public static Vector3 DotPosition(BuildData root, CarcassDot dot)
        {
            return root.CarcassTransform.position + root.transform.TransformVector(dot.WorldLocalDelta);
        }

        /// <summary>
        /// A dot is taken when a placed piece of the same type already stands on it.
        /// </summary>
        private bool IsFree(BuildObject[] placed, Vector3 position)
        {
            foreach (var other in placed)
            {
                if (other == null || other == BuildObject || other.BuildType != BuildObject.BuildType)
                {
                    continue;
                }
                if ((other.transform.position - position).sqrMagnitude < 0.01f)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
