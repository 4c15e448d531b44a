using System;
using System.Linq;
using Patterns.Portable.GameConditions;
using UnityEngine;

namespace Game.Character.PlayerAttack
{
    /// <summary>
    /// A thrown shell (arrow, bolt, float): while parked it is inactive, Throw launches it with a
    /// velocity, and the first collider it meets on _condition's layers (or the end of its flight
    /// time) ends the flight and reports the hit transform, null for none.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class RigidbodyShellBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Launch impulse in the shell's local axes; its length is the launch speed.
        /// </summary>
        public Vector3 LaunchImpulse = new Vector3(0f, 0f, 25f);

        /// <summary>
        /// Aiming helper shown while the shell is held.
        /// </summary>
        public GameObject Trajectory;

        /// <summary>
        /// Hit filters: layers and, when set, tag of what the shell may stop on.
        /// </summary>
        public ColliderCondition _condition;

        public float MaxFlightTime = 10f;

        private Rigidbody _rigidbody;
        private Action<RigidbodyShellBehaviour, Transform> _onHit;
        private Vector3 _lastPosition;
        private float _flightEnd;

        public Rigidbody Rigidbody
        {
            get
            {
                if (_rigidbody == null)
                {
                    _rigidbody = GetComponent<Rigidbody>();
                }
                return _rigidbody;
            }
        }

        public bool IsFlying { get; private set; }

        private void Awake()
        {
            if (_condition == null)
            {
                _condition = GetComponentInChildren<ColliderCondition>();
            }
        }

        /// <summary>
        /// Inactive shells are kinematic and collide with nothing; active ones are moved by
        /// physics.
        /// </summary>
        public void SetActive(bool state)
        {
            if (!state)
            {
                IsFlying = false;
                _onHit = null;
                Rigidbody.velocity = Vector3.zero;
            }
            Rigidbody.isKinematic = !state;
            Rigidbody.detectCollisions = state;
            if (_condition != null)
            {
                _condition.SetActive(state);
            }
        }

        public void Throw(Vector3 velocity, Action<RigidbodyShellBehaviour, Transform> onHit)
        {
            SetActive(true);
            _onHit = onHit;
            Rigidbody.velocity = velocity;
            _lastPosition = transform.position;
            _flightEnd = Time.time + MaxFlightTime;
            IsFlying = true;
            if (velocity != Vector3.zero)
            {
                transform.rotation = Quaternion.LookRotation(velocity);
            }
        }

        private void FixedUpdate()
        {
            if (!IsFlying)
            {
                return;
            }

            Vector3 position = transform.position;
            Vector3 moved = position - _lastPosition;
            Vector3 direction = moved.sqrMagnitude > 0f ? moved : Rigidbody.velocity;
            if (direction.sqrMagnitude > 0f)
            {
                // Casts over the step just made and a little further, so a stop right before a
                // collider still counts as a hit.
                int mask = _condition != null ? _condition.CollisionLayer.value : Physics.DefaultRaycastLayers;
                var hits = Physics.RaycastAll(_lastPosition, direction.normalized, moved.magnitude + 0.1f, mask,
                        QueryTriggerInteraction.Collide)
                    .Where(x => x.collider != null && !x.transform.IsChildOf(transform) && TagMatches(x.collider))
                    .OrderBy(x => x.distance)
                    .ToArray();
                if (hits.Length > 0)
                {
                    transform.position = hits[0].point;
                    Finish(hits[0].transform);
                    return;
                }
                if (Rigidbody.velocity.sqrMagnitude > 0.0001f)
                {
                    transform.rotation = Quaternion.LookRotation(Rigidbody.velocity);
                }
            }
            _lastPosition = position;

            if (Time.time > _flightEnd)
            {
                Finish(null);
            }
        }

        private bool TagMatches(Collider other)
        {
            return _condition == null || string.IsNullOrEmpty(_condition.Tag) || other.CompareTag(_condition.Tag);
        }

        private void Finish(Transform hit)
        {
            IsFlying = false;
            Rigidbody.velocity = Vector3.zero;
            Rigidbody.isKinematic = true;
            var callback = _onHit;
            _onHit = null;
            callback?.Invoke(this, hit);
        }
    }
}
