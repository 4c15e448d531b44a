/*
 * Moves a SmartAI through its NavMeshAgent. MoveTo sets destinations and, when a
 * HumanoidController is present, hands it the agent's desired velocity and a look target, while
 * LookAt and LookDelta turn the entity or aim its AimIK. Speed changes go through SetSpeed,
 * applied at once, or LerpSpeed, blended in a coroutine toward a shared target, and both keep the
 * Animator "Speed" float in step. Initialize must supply the balance first, since Move and the
 * animator mapping read its walk and run speeds.
 */
using Game.Character;
using Game.SmartAI;
using Patterns;
using Patterns.Interfaces;
using PG.Survival.AI;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using Patterns.Portable.Extensions;

namespace Game.Environment.SmartAI.Modules
{
	public class SmartAIMove : LogicComponent<SmartAI>, IMoveController, IInitializable<IMoveBehaviourBalance>
	{
		[SerializeField]
		private Animator _animator;
		public Animator Animator
		{
			get
			{
				if (!_animator)
				{
					_animator = gameObject.FindChildComponent<Animator>();
				}
				return _animator;
			}

			set
			{
				_animator = value;
			}
		}

		[SerializeField]
		private NavMeshAgent _agent;

		public NavMeshAgent NavAgent
		{
			get
			{
				if (_agent == null)
				{
					_agent = gameObject.GetComponent<NavMeshAgent>();
				}
				return _agent;
			}

			private set
			{
				_agent = value;
			}
		}

		[SerializeField]
		private AgentLinkMover _linkMover;

		public HumanoidController HumanoidController;
		public RootMotion.FinalIK.AimIK LookAim;
		public IMoveBehaviourBalance Balance;
		[ContextMenu("Editor : Initialize")]
		public void Reset()
		{
			_agent = gameObject.GetComponent<NavMeshAgent>();
			_agent.speed = 0.0f;
			_linkMover = GetComponent<AgentLinkMover>();
			LookAim = GetComponent<RootMotion.FinalIK.AimIK>();
			HumanoidController = GetComponent<HumanoidController>();
			Animator.applyRootMotion = false;
			if (HumanoidController)
			{
				_agent.updateRotation = false;
				_agent.updatePosition = true;
			}
		}

		public void Stare()
		{
			Reset();
			Animator.SetFloat("Speed", CalculateAnimatorSpeed(_agent.speed));
		}

		public void Initialize(IMoveBehaviourBalance behavourBalance)
		{
			Balance = behavourBalance;
			if (!_agent)
			{
				_agent = GetComponent<NavMeshAgent>();
			}
		}

		/// <summary>
		/// Stick input of a rider: the horizontal axis turns the creature, the vertical one walks
		/// it forward or back, at run speed when the rider runs.
		/// </summary>
		public void Move(float horizontalInput, float verticalInput, MoveState state)
		{
			LookDelta(horizontalInput, 0);
			if (verticalInput == 0)
			{
				// Zero vertical input stops in place and clears the path, so the agent does not
				// keep walking to the last point.
				SetSpeed(0);
				NavAgent.ResetPath();
				return;
			}
			// Speed scales with deflection and the target lies one unit ahead or behind: WalkSpeed
			// 2 and vertical -0.5 give speed 1 and a point one unit behind.
			SetSpeed((state == MoveState.Run ? Balance.RunSpeed : Balance.WalkSpeed) * Mathf.Abs(verticalInput));
			MoveTo(Entity.transform.position + Entity.transform.forward * Mathf.Sign(verticalInput));
		}

		/// <summary>
		/// Last target given to LookAt; Vector3.zero means none, and only then does MoveTo point
		/// the humanoid's gaze at its destination.
		/// </summary>
		private Vector3 _lookPosition;
		public void MoveTo(Vector3 worldPosition)
		{
			if (!_agent.isOnNavMesh || !_agent.isActiveAndEnabled)
			{
				return;
			}

			// Only a changed destination is sent, so repeated calls with the same point do not
			// request a new path each time.
			if (_agent.destination != worldPosition)
			{
				_agent.SetDestination(worldPosition);
			}

			if (HumanoidController != null)
			{
				HumanoidController.MoveTo(_agent.isOnOffMeshLink && _linkMover ? _linkMover.DesiredVelovicty : _agent.desiredVelocity);
			}

			if (_lookPosition == Vector3.zero && HumanoidController != null)
			{
				HumanoidController.LookAt(worldPosition + HumanoidController._targetManager._rootFollow.Offset);
			}
		}

		/// <summary>
		/// Turns the creature around the vertical axis, a full deflection at its agent's angular
		/// speed per second.
		/// </summary>
		public void LookDelta(float _horizontalInput, float _verticalInput)
		{
			Entity.transform.Rotate(Vector3.up, _horizontalInput * NavAgent.angularSpeed * Time.deltaTime);
		}

		public void LookAt(Vector3 targetPosition)
		{
			_lookPosition = targetPosition;
			if (LookAim != null)
			{

				// Angle between the target, in the solver's local space, and its aim axis; AimIK
				// stays on only for targets under 90 degrees off that axis and never for
				// Vector3.zero.
				float dif = Vector3.Angle(LookAim.solver.transform.InverseTransformPoint(targetPosition), LookAim.solver.transformAxis);
				bool s = targetPosition != Vector3.zero && dif < 90;
				LookAim.enabled = s;
			}
			if (targetPosition != Vector3.zero)
			{
				if (LookAim != null)
				{
					LookAim.solver.target.position = _lookPosition;
				}
				if (HumanoidController == null)
				{
					// Without a humanoid the entity turns itself: scaling by (1,0,1) drops the
					// height difference, so only yaw changes, capped at the agent's angular speed
					// per second.
					Entity.transform.rotation = Quaternion.RotateTowards(Entity.transform.rotation,
																		 Quaternion.LookRotation(Vector3.Scale(targetPosition - 
																												Entity.transform.position,
																											   (Vector3.one - Vector3.up))),
																		 NavAgent.angularSpeed * Time.deltaTime);
				}
				else
				{
					HumanoidController.LookAt(_lookPosition);
				}
			}
		}

		public void SetActive(bool state)
		{
			// Going through the opposite value first forces a disable and enable even when the
			// agent is already in the requested state.
			NavAgent.stoppingDistance = 0.2f;
			NavAgent.enabled = !state;
			NavAgent.enabled = state;
		}

		private void OnDrawGizmos()
		{
			if (NavAgent)
			{
				Gizmos.color = Color.blue + Color.white / 2.0f;
				Gizmos.DrawLine(transform.position, NavAgent.destination);
			}
		}

		/// <summary>
		/// Takes a random point in a sphere of the given radius and snaps it to the NavMesh within
		/// twice that radius on area mask 1; misses retry recursively, and after more than 100
		/// attempts the origin itself is returned.
		/// </summary>
		public static Vector3 RandomNavMeshPoint(Vector3 origin, float radius, int count = 0)
		{
			if (count > 100)
			{
				return origin;
			}

			if (radius == 0.0f)
			{
				Debug.LogWarning("radius == 0");
			}

			NavMeshHit hit;
			var position = origin + Random.insideUnitSphere * radius;
			bool state = NavMesh.SamplePosition(position, out hit, radius * 2, 1);
			Debug.DrawLine(origin, position, Color.red, 1.0f);
			if (!state)
			{
				return RandomNavMeshPoint(origin, radius, ++count);
			}
			return hit.position;
		}

		public float CalculateAnimatorSpeed(float value)
		{
			if (Entity == null || Balance == null)
			{
				return 0;
			}
			float a = Base.Percents(value, 0.0f, Balance.WalkSpeed);
			float b = Base.Percents(value, Balance.WalkSpeed, Balance.RunSpeed);
			return a + b;
		}

		private IEnumerator _lerpingSpeed;

		public IEnumerator LerpingSpeed()
		{
			do
			{
				// The animator follows the actual velocity while the speed closes 3*deltaTime of
				// the gap each frame: from 0 toward 4 at deltaTime 0.02 the first step is 0.24.
				// The loop ends once within 0.01 of the target.
				Animator.SetFloat("Speed", CalculateAnimatorSpeed(_agent.velocity.magnitude));
				_agent.speed = Mathf.Lerp(_agent.speed, _targetSpeed, Time.deltaTime * 3.0f);
				yield return null;
			}
			while (Mathf.Abs(_agent.speed - _targetSpeed) > 0.01);

			_lerpingSpeed = null;
		}

		private float _targetSpeed = -1;

		public void SetSpeed(float targetSpeed)
		{
			Animator.SetFloat("Speed", CalculateAnimatorSpeed(targetSpeed));
			_targetSpeed = targetSpeed;
			_agent.speed = targetSpeed;
			if (_lerpingSpeed != null)
			{
				StopCoroutine(_lerpingSpeed);
				_lerpingSpeed = null;
			}
		}

		public void LerpSpeed(float targetSpeed)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.Log("Cant Start Coroutine");
				return;
			}
			// Gaps under 0.1 are ignored; a blend already running just takes the new target
			// instead of a second coroutine starting.
			if (Mathf.Abs(_agent.speed - targetSpeed) < 0.1)
				return;
			_targetSpeed = targetSpeed;
			if (_lerpingSpeed == null)
			{
				_lerpingSpeed = LerpingSpeed();
				StartCoroutine(_lerpingSpeed);
			}
		}

		private void OnDisable()
		{
			// Deactivation stops the blend coroutine, so its handle goes too and the next
			// LerpSpeed starts a new one.
			_lerpingSpeed = null;
		}

		public void Slow(float factor)
		{
			// Cuts the speed by the factor, then blends back: speed 4 with factor 0.5 drops to 2
			// and recovers toward 4.
			float src = _agent.speed;
			_agent.speed *= factor;
			LerpSpeed(src);

		}
	}
}
