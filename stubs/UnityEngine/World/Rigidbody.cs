// Stand-in for Unity's UnityEngine.Rigidbody: forces change its velocity, and each physics step moves it,
// stopping at the first solid collider in the way.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        const float Skin = 0.01f;
        [NonSerialized] bool _hasMove;
        [NonSerialized] Vector3 _movePosition;
        [NonSerialized] bool _hasTurn;
        [NonSerialized] Quaternion _moveRotation;
        [NonSerialized] bool _sleeping;

        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        [field: NonSerialized] public Vector3 velocity { get; set; }
        [field: NonSerialized] public Vector3 angularVelocity { get; set; }

        public Vector3 position { get => transform.position; set => transform.position = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            _sleeping = false;
            // The velocity changes at once, so reading velocity right after AddForce already shows
            // the result; Unity applies added forces during the next physics step.
            switch (mode)
            {
                case ForceMode.Force: velocity += force / Mathf.Max(mass, 1e-6f) * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / Mathf.Max(mass, 1e-6f); break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }

        /// <summary>Moves the body to the position at the next physics step.</summary>
        public void MovePosition(Vector3 target) { _hasMove = true; _movePosition = target; }
        public void Sleep() { _sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }

        /// <summary>One physics step, called by the engine loop each frame.</summary>
        void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            if (_hasMove) { transform.position = _movePosition; _hasMove = false; }
            if (_hasTurn) { transform.rotation = _moveRotation; _hasTurn = false; }
            if (isKinematic || _sleeping) return;

            Vector3 v = velocity;
            if (useGravity) v += Physics.gravity * dt;
            v *= 1f / (1f + drag * dt);
            Vector3 step = v * dt;
            float distance = step.magnitude;
            if (distance > 0f)
            {
                var own = GetComponentsInChildren<Collider>();
                Vector3 dir = step / distance;
                // The sweep is a zero-radius ray from the body's position, so only that point is
                // stopped; unlike Unity, the shape of the body's own colliders plays no part.
                var hits = Physics.Cast(transform.position - dir * Skin, dir, 0f, distance + Skin, Physics.DefaultRaycastLayers,
                    QueryTriggerInteraction.Ignore, c => own.Contains(c));
                if (hits.Count > 0)
                {
                    var hit = hits[0];
                    transform.position += dir * Mathf.Max(0f, hit.distance - Skin);
                    float into = Vector3.Dot(v, hit.normal);
                    if (into < 0f) v -= hit.normal * into;
                }
                else transform.position += step;
            }
            velocity = v;

            Vector3 w = angularVelocity * (1f / (1f + angularDrag * dt));
            angularVelocity = w;
            if (w.sqrMagnitude > 0f)
                transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * transform.rotation;
        }
    }
}
