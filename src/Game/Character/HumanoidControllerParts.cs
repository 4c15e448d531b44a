using System;
using Patterns.RangedFloat;
using UnityEngine;

namespace Game.Character
{
    /// <summary>
    /// Walking values of a humanoid: speed per move state, jump and gravity. With
    /// EnableAdditiveRotate the body turns with the look direction.
    /// </summary>
    [Serializable]
    public class HumanoidMoving
    {
        public float WalkSpeed = 2f;
        public float RunSpeed = 5f;
        public float CrouchSpeed = 1.2f;
        public float SwimSpeed = 1.5f;
        public float JumpSpeed = 4.5f;
        public float Gravity = 9.81f;
        public bool EnableAdditiveRotate = true;

        public float SpeedOf(MoveState state)
        {
            switch (state)
            {
                case MoveState.Run:
                    return RunSpeed;
                case MoveState.Crouch:
                case MoveState.Lay:
                    return CrouchSpeed;
                case MoveState.Dead:
                    return 0f;
                default:
                    return WalkSpeed;
            }
        }
    }

    /// <summary>
    /// Where the look pivot sits relative to the body.
    /// </summary>
    [Serializable]
    public class TargetFollow
    {
        public Vector3 Offset = new Vector3(0f, 1.6f, 0f);
    }

    /// <summary>
    /// Limits of the look angles: pitch always, yaw only while ClampY is on (riding, cutscenes),
    /// then around the yaw it had when the clamp was switched on.
    /// </summary>
    [Serializable]
    public class RotationClamper
    {
        public RangedFloat PitchLimits = new RangedFloat(-80f, 80f);
        [SerializeField] private bool _clampY;
        public float YawCenter;

        public bool ClampY
        {
            get => _clampY;
            set => _clampY = value;
        }
    }

    /// <summary>
    /// The look of a humanoid: _targetRotation holds pitch (x) and yaw (y) in degrees and turns
    /// _targetRoot, the pivot that follows the body at _rootFollow.Offset.
    /// </summary>
    [Serializable]
    public class HumanoidTargetManager
    {
        public Transform _targetRoot;
        public Vector3 _targetRotation;
        public TargetFollow _rootFollow = new TargetFollow();
        public RotationClamper _clamper = new RotationClamper();

        /// <summary>
        /// Yaw limits around the clamp centre, used while EnableYClamp is on.
        /// </summary>
        public RangedFloat _RotationLimits = new RangedFloat(-180f, 180f);

        public bool EnableYClamp
        {
            get => _clamper.ClampY;
            set
            {
                if (value && !_clamper.ClampY)
                {
                    _clamper.YawCenter = _targetRotation.y;
                }
                _clamper.ClampY = value;
            }
        }

        public Quaternion Rotation => Quaternion.Euler(_targetRotation.x, _targetRotation.y, 0f);

        public void AddDelta(float yaw, float pitch)
        {
            _targetRotation.y += yaw;
            _targetRotation.x -= pitch;
            Clamp();
        }

        /// <summary>
        /// Turns the look toward point by the fraction t (0..1) of the way and returns the angle
        /// still left, in degrees.
        /// </summary>
        public float LookAt(Vector3 point, float t)
        {
            Vector3 origin = _targetRoot != null ? _targetRoot.position : Vector3.zero;
            Vector3 direction = point - origin;
            if (direction.sqrMagnitude < 0.0001f)
            {
                return 0f;
            }
            Vector3 desired = Quaternion.LookRotation(direction).eulerAngles;
            float pitch = Mathf.DeltaAngle(0f, desired.x);
            float yaw = _targetRotation.y + Mathf.DeltaAngle(_targetRotation.y, desired.y);
            t = Mathf.Clamp01(t);
            _targetRotation.x = Mathf.Lerp(_targetRotation.x, pitch, t);
            _targetRotation.y = Mathf.Lerp(_targetRotation.y, yaw, t);
            Clamp();
            return Quaternion.Angle(Rotation, Quaternion.Euler(pitch, yaw, 0f));
        }

        public void Clamp()
        {
            _targetRotation.x = Mathf.Clamp(_targetRotation.x, _clamper.PitchLimits.MinValue, _clamper.PitchLimits.MaxValue);
            if (_clamper.ClampY)
            {
                float offset = Mathf.Clamp(Mathf.DeltaAngle(_clamper.YawCenter, _targetRotation.y),
                    _RotationLimits.MinValue, _RotationLimits.MaxValue);
                _targetRotation.y = _clamper.YawCenter + offset;
            }
        }

        /// <summary>
        /// Places and turns the pivot at the body.
        /// </summary>
        public void Follow(Transform body)
        {
            if (_targetRoot == null || body == null)
            {
                return;
            }
            _targetRoot.position = body.position + _rootFollow.Offset;
            _targetRoot.rotation = Rotation;
        }
    }

    /// <summary>
    /// The eyes of the player: its camera, and the ray through the screen centre that attacks
    /// and uses aim along.
    /// </summary>
    [Serializable]
    public class FirstPersonCamera
    {
        public Camera Camera;

        public bool IsActive => Camera != null && Camera.gameObject.activeSelf;

        public void SetActive(bool state)
        {
            if (Camera != null)
            {
                Camera.gameObject.SetActive(state);
            }
        }

        public Ray GetRay()
        {
            if (Camera == null)
            {
                return new Ray(Vector3.zero, Vector3.forward);
            }
            return new Ray(Camera.transform.position, Camera.transform.forward);
        }
    }

    /// <summary>
    /// Weight of an aim IK layer: with UseWeight on, Weight (0..1) is how strongly it aims.
    /// </summary>
    [Serializable]
    public class IkWeight
    {
        public bool UseWeight = true;
        public float Weight = 1f;

        public float Value => UseWeight ? Mathf.Clamp01(Weight) : 1f;
    }

    /// <summary>
    /// Swimming of a humanoid: Enabled while the body stands deeper than SwimDepth in water;
    /// OnUnderwaterChange reports the head going under or coming up.
    /// </summary>
    [Serializable]
    public class Swiming
    {
        public static event Action<bool> OnUnderwaterChange;

        /// <summary>
        /// World height of the water surface.
        /// </summary>
        public float WaterLevel = 0f;

        public float SwimDepth = 1.2f;

        public bool Enabled;

        public bool IsUnderwater { get; private set; }

        public void UpdateState(float feetY, float headY)
        {
            Enabled = WaterLevel - feetY > SwimDepth;
            bool underwater = headY < WaterLevel;
            if (underwater != IsUnderwater)
            {
                IsUnderwater = underwater;
                OnUnderwaterChange?.Invoke(underwater);
            }
        }
    }
}
