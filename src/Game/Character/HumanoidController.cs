/*
 * Moves a humanoid body by setting its transform directly each frame, with no physics body pushing
 * it. Move and MoveTo only store the mode, input and state; whichever was called last decides how
 * Update builds the horizontal velocity. Update then applies gravity or swim floating, moves the
 * transform, stands it on raycast ground, and works out Velocity before updating the swim state
 * and Animator. LateUpdate runs after that, so the look pivot follows the body's final position
 * and the aim IK weight is set for the frame.
 */
using Patterns.SaveSystems;
using RootMotion.FinalIK;
using UnityEngine;

namespace Game.Character
{
    /// <summary>
    /// Body of a humanoid (the player, or a humanoid AI): walks by stick input (Move) or by a
    /// velocity (MoveTo), looks by deltas (LookDelta) or at points (LookAt), keeps to the ground,
    /// swims in water and drives its Animator. The look pivot (_targetManager) carries the
    /// first-person camera.
    /// </summary>
    public class HumanoidController : MonoBehaviour, IMoveController
    {
        /// <summary>
        /// Ground rays start this far above the feet, so ground up to 0.6 above the current
        /// position (a step) is still found and stepped onto.
        /// </summary>
        public const float GroundProbe = 0.6f;

        public Animator _animator;

        /// <summary>
        /// Body collider; disabled while the world loads, which also stops all movement.
        /// </summary>
        public Collider Cc;

        public HumanoidMoving moving = new HumanoidMoving();
        public HumanoidTargetManager _targetManager = new HumanoidTargetManager();
        public FirstPersonCamera _firstPersonCamera = new FirstPersonCamera();
        public Swiming _swiming = new Swiming();

        /// <summary>
        /// aimIk.Value becomes the AimIK solver weight in LateUpdate while DoLookIk is on.
        /// </summary>
        public IkWeight aimIk = new IkWeight();
        public AimIK _bodyAim;

        public bool DoLookIk = true;
        public bool DoHandsIk = true;

        /// <summary>
        /// Feet level plus Height gives the head level passed to the swim check each frame.
        /// </summary>
        public float Height = 1.8f;

        /// <summary>
        /// Stick input with length at most 1; it is read only while _aiDriven is false.
        /// </summary>
        private Vector3 _input;
        private MoveState _state = MoveState.None;
        private Vector3 _aiVelocity;
        private bool _aiDriven;
        /// <summary>
        /// Positive is upward; it is reset to 0 whenever the body lands in SnapToGround.
        /// </summary>
        private float _verticalSpeed;
        private bool _isGrounded;

        public MoveState State => _state;
        public Vector3 Velocity { get; private set; }

        /// <summary>
        /// Editor Reset fills the references; Awake below repeats the lookups for any that are
        /// still empty at runtime.
        /// </summary>
        private void Reset()
        {
            _animator = GetComponentInChildren<Animator>();
            Cc = GetComponent<Collider>();
            _bodyAim = GetComponent<AimIK>();
        }

        private void Awake()
        {
            if (_animator == null)
            {
                _animator = GetComponentInChildren<Animator>();
            }
            if (Cc == null)
            {
                Cc = GetComponent<Collider>();
            }
            if (_firstPersonCamera.Camera == null)
            {
                _firstPersonCamera.Camera = GetComponentInChildren<Camera>(true);
            }
            // With EnableAdditiveRotate on, Update turns the body to this yaw every frame, so
            // starting from 0 would snap the body to face world forward.
            _targetManager._targetRotation.y = transform.eulerAngles.y;
        }

        private void OnEnable()
        {
            SaveController.OnLoadFinished += TakeFacing;
        }

        private void OnDisable()
        {
            SaveController.OnLoadFinished -= TakeFacing;
        }

        /// <summary>
        /// A facing set by a load (the player's saved rotation) becomes the look's target.
        /// </summary>
        private void TakeFacing()
        {
            // Same reason as in Awake: without this, the next Update would turn the body back to
            // the yaw it had before the load.
            _targetManager._targetRotation.y = transform.eulerAngles.y;
        }

        public void Move(float horizontalInput, float verticalInput, MoveState state)
        {
            _aiDriven = false;
            // Clamping keeps diagonals from being faster: input (1, 1) becomes about (0.707,
            // 0.707).
            _input = Vector3.ClampMagnitude(new Vector3(horizontalInput, 0f, verticalInput), 1f);
            _state = state;
            // A jump starts only from the ground; clearing _isGrounded lets gravity act from the
            // next frame.
            if (state == MoveState.Jump && _isGrounded)
            {
                _verticalSpeed = moving.JumpSpeed;
                _isGrounded = false;
            }
        }

        /// <summary>
        /// Walks with the given world velocity (an AI's desired velocity), facing where it goes.
        /// </summary>
        public void MoveTo(Vector3 worldVelocity)
        {
            _aiDriven = true;
            // The vertical part is dropped. Run is picked only above WalkSpeed + 0.1; with
            // WalkSpeed 2, a speed of 2.05 walks and 2.2 runs.
            _aiVelocity = Vector3.Scale(worldVelocity, new Vector3(1f, 0f, 1f));
            _state = _aiVelocity.magnitude > moving.WalkSpeed + 0.1f ? MoveState.Run : MoveState.Walk;
        }

        public void LookDelta(float horizontalInput, float verticalInput)
        {
            _targetManager.AddDelta(horizontalInput, verticalInput);
        }

        public void LookAt(Vector3 targetPosition)
        {
            _targetManager.LookAt(targetPosition, 1f);
        }

        private void Update()
        {
            // A disabled body collider freezes the body in place and reports zero Velocity.
            if (Cc != null && !Cc.enabled)
            {
                Velocity = Vector3.zero;
                return;
            }

            float dt = Time.deltaTime;
            Vector3 horizontal;
            if (_aiDriven)
            {
                horizontal = _aiVelocity;
                // LookRotation needs a non-zero direction, so a standing AI keeps its last facing.
                if (horizontal.sqrMagnitude > 0.0001f)
                {
                    transform.rotation = Quaternion.LookRotation(horizontal);
                }
            }
            else
            {
                // Without the additive rotate the body is turned by others and the move follows it.
                Quaternion yaw = moving.EnableAdditiveRotate ? Quaternion.Euler(0f, _targetManager._targetRotation.y, 0f) : transform.rotation;
                // In water the swim speed replaces the speed of the current state.
                float speed = _swiming.Enabled ? moving.SwimSpeed : moving.SpeedOf(_state);
                horizontal = yaw * _input * speed;
                if (moving.EnableAdditiveRotate)
                {
                    transform.rotation = yaw;
                }
            }

            UpdateVertical(dt);
            Vector3 step = (horizontal + Vector3.up * _verticalSpeed) * dt;
            transform.position += step;
            SnapToGround();
            // Velocity is the step actually taken this frame; the ground snap that follows is not
            // part of it.
            Velocity = dt > 0 ? step / dt : Vector3.zero;

            _swiming.UpdateState(transform.position.y, transform.position.y + Height);
            UpdateAnimator(horizontal.magnitude);
        }

        private void LateUpdate()
        {
            // Runs after every Update, so the look pivot and camera never lag a frame behind the
            // body.
            _targetManager.Follow(transform);
            if (_bodyAim != null)
            {
                _bodyAim.enabled = DoLookIk;
                // With look IK off, the weight is 0 as well as the component being disabled.
                _bodyAim.solver.IKPositionWeight = DoLookIk ? aimIk.Value : 0f;
            }
        }

        private void UpdateVertical(float dt)
        {
            if (_swiming.Enabled)
            {
                // Floating: the body rises back toward the surface.
                _verticalSpeed = Mathf.MoveTowards(_verticalSpeed, 0f, moving.Gravity * dt);
                // Example: water level 5 and SwimDepth 1 give float height 4; a body at y 3 rises
                // at most SwimSpeed * dt per frame until it reaches 4.
                float floatHeight = _swiming.WaterLevel - _swiming.SwimDepth;
                if (transform.position.y < floatHeight)
                {
                    transform.position += Vector3.up * Mathf.Min(floatHeight - transform.position.y, moving.SwimSpeed * dt);
                }
                return;
            }
            // Gravity acts only while airborne; SnapToGround decides what counts as grounded.
            if (!_isGrounded)
            {
                _verticalSpeed -= moving.Gravity * dt;
            }
        }

        /// <summary>
        /// Stands the body on the ground under it: a surface within reach below the feet stops
        /// the fall.
        /// </summary>
        private void SnapToGround()
        {
            Vector3 origin = transform.position + Vector3.up * GroundProbe;
            // The reach covers this frame's fall plus 0.05: falling at 10 m/s with dt 0.02 gives
            // 0.6 + 0.2 + 0.05 = 0.85.
            float reach = GroundProbe + Mathf.Max(0f, -_verticalSpeed * Time.deltaTime) + 0.05f;
            var hits = Physics.RaycastAll(origin, Vector3.down, reach, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore);
            float best = float.MaxValue;
            Vector3 point = Vector3.zero;
            foreach (var hit in hits)
            {
                // Skips the body's own colliders so it cannot stand on itself.
                if (hit.collider == null || hit.transform.IsChildOf(transform))
                {
                    continue;
                }
                if (hit.distance < best)
                {
                    best = hit.distance;
                    point = hit.point;
                }
            }

            // Snapping only while not rising means the frames going up in a jump are not pulled
            // back to the ground.
            if (best < float.MaxValue && _verticalSpeed <= 0f)
            {
                transform.position = new Vector3(transform.position.x, point.y, transform.position.z);
                _verticalSpeed = 0f;
                _isGrounded = true;
            }
            else
            {
                _isGrounded = false;
            }
        }

        private void UpdateAnimator(float speed)
        {
            if (_animator == null)
            {
                return;
            }
            // Speed is the horizontal speed before the ground snap; the other parameters mirror
            // the state, grounding and swimming.
            _animator.SetFloat("Speed", speed);
            _animator.SetBool("IsCrouch", _state == MoveState.Crouch);
            _animator.SetBool("IsGrounded", _isGrounded);
            _animator.SetBool("IsSwim", _swiming.Enabled);
            _animator.SetBool("IsLay", _state == MoveState.Lay);
        }
    }
}
