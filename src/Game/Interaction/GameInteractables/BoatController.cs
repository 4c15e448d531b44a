/*
 * Moves a boat the player rides and pushes, with a NavMesh agent for automatic paths. Each physics
 * step FixedUpdate decays the signed push speed, turns and accelerates the hull while the speed is
 * above 0.03, then DetectColliders rebuilds the rider list from the player's distance, parents
 * riders to the hull and sets the agent from it. Clicks reach Init through UserControl.OnClicked
 * while the player is aboard, adding push speed and a yaw heading; NavMeshMove and
 * NavMeshMovePosition drive the hull along the agent's path instead.
 */
using Game.BuildSystem;
using Game.Environment;
using Game.Player;
using Patterns.Modularity;
using Patterns.Portable.Singletons;
using Patterns.SaveSystems;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

namespace Game.Interaction.GameInteractables
{
    [RequireComponent(typeof(Rigidbody))]
    public class BoatController : LogicComponentManager<BoatInteractable, DestroyableObject>
    {
        static public event Action<BoatController, bool> OnSetActive;

        private Rigidbody _rigidbody;
        [SerializeField]
        public BoxCollider _boxCollider;
        private Quaternion _targetRotation;
        private float _currentSpeed;
        private const float ROTATION_FACTOR = 0.3f;
        /// <summary>
        /// (0,1,0,0) is a half turn about Y, used to aim the heading backward when the push speed
        /// is negative.
        /// </summary>
        static public readonly Quaternion BackQuaternion = new Quaternion(0, 1, 0, 0);
        /// <summary>
        /// Hull position at the start of the physics step; Move and Sync subtract it to get the
        /// displacement carried onto the player.
        /// </summary>
        private Vector3 _lastFramePosition;

        [Space(10)]
        public Patterns.RangedFloat.RangedFloatValue _durability = new Patterns.RangedFloat.RangedFloatValue(0, 100, 100);
        public float PushPower = 5;
        [Range(0f, 1f)]
        public float BrakingFactor = 1f;
        [Range(0f, 1f)]
        public float AngularFactor = 0.3f;

        [SerializeField]
        public List<Transform> _nearTransforms = new List<Transform>();
        [SerializeField]
        private Transform[] _nearTransformsDirty = new Transform[1];
        public int LayerToCast = 30;

        public int syncTimes;
        public const int SyncTimes = 3;


        [SerializeField]
        private Transform[] _syncTransforms = new Transform[0];

        [Header("AutoPath")]
        [SerializeField]
        public NavMeshAgent _agent;

        public Rigidbody BoatRigidbody
        {
            get
            {
                if (!_rigidbody)
                {
                    _rigidbody = GetComponent<Rigidbody>();
                }
                return _rigidbody;
            }
        }

        string _menuName;

        void Start()
        {
            FirstOrCreate<BoatInteractable>();
            _agent.avoidancePriority = 100;
        }

        public void OnEnable()
        {
            if (NavMesh.SamplePosition(transform.position, out NavMeshHit hit, 10f, 8))
            {
                SetActiveAgent(true);
                _agent.Warp(hit.position);
            }
            UserControl.OnClicked += Init;
            SaveController.OnSave += Save;
        }
        public void OnDisable()
        {
            UserControl.OnClicked -= Init;
            SaveController.OnSave -= Save;
        }

        public void FixedUpdate()
        {
            _lastFramePosition = transform.position;
            // Inside FixedUpdate Time.deltaTime is the fixed step, so the speed loses that
            // fraction each step: at 0.02 s, 5 becomes 4.9, then 4.802.
            _currentSpeed = Mathf.Lerp(_currentSpeed, 0, Time.deltaTime);
            if (Mathf.Abs(_currentSpeed) > 0.03f)
            {
                RigidbodyMove();
            }
            DetectColliders();
        }
        private void OnDrawGizmos()
        {
            Gizmos.DrawWireCube(transform.position + _boxCollider.center + transform.up * _boxCollider.size.y / 10f, _boxCollider.size / 2f);
        }

        private void Save(int i)
        {
            if (Entity != null)
            {
                Entity.FirstOrDefault<BuildObject>().Save();
            }
        }

        private void Init(Vector3 vector)
        {
            if (!_nearTransforms.Contains(PlayerObject.Instance.Input._controller.transform))
            {
                return;
            }

            // Each click adds PushPower in the direction DetectDirection picks: with PushPower 5,
            // two quick clicks facing the bow give about +10, and a click facing the stern takes 5
            // off.
            _currentSpeed += PushPower * DetectDirection(PlayerObject.Instance.Input._controller.transform);
            _targetRotation = _currentSpeed > 0 ? PlayerObject.Instance.Input._controller._targetManager._targetRoot.rotation : PlayerObject.Instance.Input._controller._targetManager._targetRoot.rotation * BackQuaternion;
            _targetRotation = Quaternion.Euler(0f, _targetRotation.eulerAngles.y, 0f);
        }

        float DetectDirection(Transform moverTransform)
        {
            // For unit vectors |a+b|² − |a−b|² is 4(a·b), so this returns the sign of the dot
            // product: same facing gives 4 − 0 → +1, opposite gives 0 − 4 → −1, and perpendicular
            // gives 0, which Mathf.Sign maps to +1.
            float backForwardMagnitude = (moverTransform.forward - transform.forward).sqrMagnitude;
            float forwardMagnitude = (moverTransform.forward + transform.forward).sqrMagnitude;

            return Mathf.Sign(forwardMagnitude - backForwardMagnitude);
        }

        void DetectColliders()
        {
            // Measured to a point one collider height above the pivot; within 2 units the player
            // counts as aboard.
            var distance = (PlayerObject.Instance.DamageReciever.transform.position - (transform.position + transform.up * _boxCollider.size.y)).magnitude;
            if (distance < 2)
            {
                _nearTransformsDirty[0] = PlayerObject.Instance.DamageReciever.transform;
            }
            else
            {
                _nearTransformsDirty[0] = null;
            }

            // The index advances only when the entry stays, because Remove shifts the next entry
            // into slot i.
            for (var i = 0; i < _nearTransforms.Count;)
            {
                var t = _nearTransforms[i];
                if (_nearTransformsDirty.Contains(t))
                {
                    i++;
                    continue;
                }
                t.SetParent(null);
                _nearTransforms.Remove(t);
            }

            foreach (var t in _nearTransformsDirty)
            {
                if (t == null) { continue; }
                // A new rider is only listed on this step and gets parented on the next, when it
                // is found again.
                if (_nearTransforms.Contains(t))
                {
                    t.SetParent(transform);
                }
                else
                {
                    _nearTransforms.Add(t);
                }
            }
            if (OnSetActive != null)
            {
                OnSetActive(this, !IsActive);
            }
            // The agent runs only while someone is aboard; with nobody aboard it is disabled.
            SetActiveAgent(!IsActive);
        }

        public bool IsActive => _nearTransforms.Count(x => x != null) <= 0;

        void Move(Transform moverTransform)
        {
            moverTransform.SetParent(transform);
            var deltaD = transform.position - _lastFramePosition;

            transform.rotation = Quaternion.Lerp(transform.rotation, _targetRotation, Time.deltaTime * Mathf.Abs(_currentSpeed) * ROTATION_FACTOR);
            if (_nearTransforms.Contains(PlayerObject.Instance.DamageReciever.transform))
            {
                moverTransform.position += deltaD;
            }
            BoatRigidbody.MovePosition(transform.position + transform.forward * Time.deltaTime * _currentSpeed * BrakingFactor);
        }
        void RigidbodyMove()
        {
            // Disabling resets the agent's path, so a push cancels any automatic route even though
            // DetectColliders re-enables the agent later in the step while someone is aboard.
            SetActiveAgent(false);
            transform.rotation = Quaternion.Lerp(transform.rotation, _targetRotation, Time.deltaTime * Mathf.Abs(_currentSpeed) * ROTATION_FACTOR);
            // VelocityChange ignores mass; each step adds deltaTime × speed × BrakingFactor, 0.1
            // units/s at speed 5, a 0.02 s step and factor 1.
            BoatRigidbody.AddForce(transform.forward * Time.deltaTime * _currentSpeed * BrakingFactor, ForceMode.VelocityChange);

        }

        public void NavMeshMove(Vector3 velocity)
        {
            SetActiveAgent(true);
            BoatRigidbody.AddForce(velocity * Time.deltaTime, ForceMode.VelocityChange);
        }

        public void NavMeshMovePosition(Vector3 position)
        {
            SetActiveAgent(true);
            _agent.isStopped = false;
            transform.position = position;
        }

        public void Sync()
        {
            Debug.Log("_syncTransforms: " + _syncTransforms.Length);
            foreach (var t in _syncTransforms)
            {
                // Parenting during the turn makes the transform swing with the hull; SetParent
                // keeps world position by default, so restoring the parent leaves it where the
                // turn put it.
                var parent = t.parent;
                t.SetParent(transform);
                var deltaD = transform.position - _lastFramePosition;
                transform.rotation = Quaternion.Lerp(transform.rotation, _targetRotation, Time.deltaTime * Mathf.Abs(_currentSpeed) * ROTATION_FACTOR);
                t.SetParent(parent);
                if (_nearTransforms.Contains(PlayerObject.Instance.DamageReciever.transform))
                {
                    t.position += deltaD;
                }
            }

            // With nobody aboard the counter climbs each call, and on the call after it reaches
            // SyncTimes (the fourth from zero) the sync list takes the rider list's contents; any
            // rider resets the count.
            if (_nearTransforms.Count == 0)
            {
                if (syncTimes < SyncTimes)
                {
                    syncTimes++;
                }
                else
                {
                    _syncTransforms = _nearTransforms.ToArray();
                    syncTimes = 0;
                }
            }
            else
            {
                syncTimes = 0;
            }

            Debug.Log(syncTimes + " _syncTransforms Past: " + _syncTransforms.Length);
        }

        public void SetActiveAgent(bool state)
        {
            // Unity allows ResetPath only on an agent placed on a NavMesh, so the path is cleared
            // just then before disabling.
            if (state == false && _agent.isOnNavMesh)
            {
                _agent.ResetPath();
            }
            _agent.enabled = state;
        }
    }
}
