// Stand-in for Unity's UnityEngine.AI.NavMeshAgent: each frame it moves its transform in a straight line toward
// its destination at its speed, stopping within its stopping distance. There are no off-mesh links.
using System;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        [NonSerialized] bool _hasPath;
        [NonSerialized] Vector3 _destination;
        [NonSerialized] Vector3[] _corners = new Vector3[0];
        [NonSerialized] Vector3 _simPosition;
        [NonSerialized] bool _simValid;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public int avoidancePriority { get; set; } = 50;
        public bool isStopped { get; set; }
        [field: NonSerialized] public Vector3 velocity { get; set; }

        public bool isOnNavMesh => isActiveAndEnabled;
        /// <summary>
        /// Always false here, since the path is ready as soon as SetDestination returns; in Unity,
        /// pathPending can be true for a while after a request, before the path is computed.
        /// </summary>
        public bool pathPending => false;
        public bool isOnOffMeshLink => false;
        public OffMeshLinkData currentOffMeshLinkData => default;

        Vector3 CurrentPosition => updatePosition || !_simValid ? transform.position : _simPosition;

        public Vector3 destination
        {
            get => _hasPath ? _destination : CurrentPosition;
            set => SetDestination(value);
        }

        public NavMeshPath path
        {
            get
            {
                var p = new NavMeshPath();
                if (_hasPath) { p._corners = (Vector3[])_corners.Clone(); }
                return p;
            }
            set => SetPath(value);
        }

        /// <summary>Straight-line distance left to the destination; 0 without a path.</summary>
        public float remainingDistance => _hasPath ? Vector3.Distance(CurrentPosition, _destination) : 0f;

        public Vector3 desiredVelocity
        {
            get
            {
                if (!_hasPath || isStopped) return Vector3.zero;
                Vector3 to = _destination - CurrentPosition;
                return to.magnitude > stoppingDistance && to.sqrMagnitude > 1e-8f ? to.normalized * speed : Vector3.zero;
            }
        }

        /// <summary>Needs an active, enabled agent, as in Unity.</summary>
        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            _destination = target;
            // The path is only the two corners from the current position to the target; Unity
            // routes over the baked mesh around obstacles.
            _corners = new[] { CurrentPosition, target };
            _hasPath = true;
            return true;
        }

        public bool SetPath(NavMeshPath newPath)
        {
            if (newPath == null || newPath._corners.Length == 0 || !isActiveAndEnabled) return false;
            _corners = (Vector3[])newPath._corners.Clone();
            _destination = _corners[_corners.Length - 1];
            _hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            _hasPath = false;
            _corners = new Vector3[0];
            velocity = Vector3.zero;
        }

        public bool Warp(Vector3 newPosition)
        {
            // The agent is moved to any point and Warp returns true; Unity returns false when the
            // point is not on a NavMesh.
            transform.position = newPosition;
            _simPosition = newPosition;
            ResetPath();
            return true;
        }

        void OnDisable() => ResetPath();

        /// <summary>Called by the engine loop each frame: one step toward the destination.</summary>
        void Update()
        {
            float dt = Time.deltaTime;
            Vector3 pos = CurrentPosition;
            Vector3 to = _destination - pos;
            float dist = to.magnitude;
            if (!_hasPath || isStopped || dt <= 0f || dist <= stoppingDistance)
            {
                velocity = Vector3.zero;
                return;
            }
            // The agent moves at full speed from the first frame; Unity ramps up with acceleration
            // and also steers around other agents.
            float step = Mathf.Min(speed * dt, dist);
            Vector3 dir = to / dist;
            Vector3 next = pos + dir * step;
            velocity = dir * (step / dt);
            _simPosition = next;
            _simValid = true;
            if (updatePosition) transform.position = next;

            Vector3 flat = new Vector3(dir.x, 0f, dir.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
        }
    }
}
