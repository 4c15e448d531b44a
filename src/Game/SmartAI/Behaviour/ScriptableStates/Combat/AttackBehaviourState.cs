/*
 * Drives an AI melee attack. It picks a weighted random attack while deciding whether to activate,
 * moves to that attack's reach, waits until it faces the target, and then fires the attack
 * animation. While the animation marks an attack collider active, that collider deals damage.
 * IsActive stores its roll in _lastRandomAttack and Enter copies it to ActiveAttack, so IsActive
 * must be checked before Enter. A per-attack cooldown table gates both activation and firing, and
 * the state ends once a cooldown is running and the attack layer is idle again.
 */
using System.Collections.Generic;
using System.Linq;
using Game.CombatSystem;
using Game.SmartAI.Behaviour.AnimalStates;
using Game.DataBase;
using Game.Environment.SmartAI;
using Patterns.Modularity.ScriptableModularSystem;
using UnityEngine;
using Game.Character;


namespace Game.SmartAI.Behaviour.ScriptableStates.Combat
{
    [System.Serializable,
     CreateAssetMenu(menuName = "ScriptableObjects/Behaviours/SpecialAttackBehaviourState")]
    public class AttackBehaviourState : SmartAiBehaviourModule
    {
        public const string AnimatorAttackId = "AttackId";
        public const string AnimatorAttackTrigger = "AttackTrigger";
        public const int AnimatorAttackLayer = 1;
        /// <summary>
        /// Candidate attacks, in priority order for RandomizeAttack; Initialize fills this from the
        /// balance table.
        /// </summary>
        [SerializeField] private AIAttackBalance[] _attackDatas;

        [SerializeField] private bool _isCooldowned = false;
        /// <summary>
        /// Maps AttackId to the Time.time at which that attack may fire again; an id with no entry
        /// counts as ready. Exit does not clear it, so cooldowns carry over between entries.
        /// </summary>
        private Dictionary<int, float> _cooldownTimer = new Dictionary<int, float>();
        public AIAttackBalance _lastRandomAttack;
        [SerializeField] private bool _isActiveCondition;
        /// <summary>
        /// Receivers already damaged during the current collider activation, so one swing hits each
        /// receiver at most once.
        /// </summary>
        private List<DamageReciever> _damageTargets = new List<DamageReciever>();


        public AIAttackBalance[] AttackDatases
        {
            get
            {
                // Falls back to the attacks on Entity.Attack when nothing was assigned or the
                // database query matched no rows.
                if (_attackDatas == null || _attackDatas.Length == 0) _attackDatas = Entity.Attack.AttackBalances;

                return _attackDatas;
            }
            set { _attackDatas = value; }
        }

        public AIAttackBalance ActiveAttack { get; set; }

        public TargetFoundBehaviourParent Parent => Entity.Behaviour.FirstOrDefault<TargetFoundBehaviourParent>();

        public bool IsRotated
        {
            get
            {
                Debug.DrawRay(Entity.transform.position, (Entity.Target.TargetObject.DamageReciever.transform.position - Entity.transform.position));
                Debug.DrawRay(Entity.transform.position, (Entity.transform.forward));
                // Both vectors are flattened onto the horizontal plane, so height differences are
                // ignored; the target counts as faced within 10 degrees.
                return Vector3.Angle(Vector3.ProjectOnPlane(Entity.transform.forward, Vector3.up), Vector3.ProjectOnPlane(Entity.Target.TargetObject.DamageReciever.transform.position - Entity.transform.position, Vector3.up)) < 10;
            }
        }

        public bool IsAttackInProgress
        {
            get
            {
                AnimatorStateInfo animatorStateInfo = Entity.Attack.Animator.GetCurrentAnimatorStateInfo(AnimatorAttackLayer);
                bool stateInProgress = animatorStateInfo.IsName("Default") == false;
                bool IsInTransition = Entity.Attack.Animator.IsInTransition(AnimatorAttackLayer);
                bool IsAnimationTriger = Entity.Attack.Animator.GetBool(AnimatorAttackTrigger);

                // Busy while layer 1 is in any state but Default, is blending, or still has the
                // trigger set; the trigger check covers the frame right after SetTrigger, before
                // the animator leaves Default.
                return stateInProgress || IsInTransition || IsAnimationTriger;
            }
        }

        public bool IsActiveCooldowned
        {
            // Also stores the result in the serialized _isCooldowned. It reads ActiveAttack, so it
            // needs Enter to have run first.
            get { return _isCooldowned = _cooldownTimer.ContainsKey(ActiveAttack.AttackId) == false || Time.time > _cooldownTimer[ActiveAttack.AttackId]; }
        }

        public AIAttackBalance RandomizeAttack
        {
            get
            {
                var rnd = Random.Range(0f, 1f);
                StaminaModule stamina = Entity.FirstOrDefault<StaminaModule>();
                // All candidates share one roll, and the first one in array order whose Chance is
                // above the roll and whose stamina cost can be paid wins, so Chance acts as a
                // cumulative threshold. Example: chances 0.3, 0.7 and 1.0 with a roll of 0.5
                // select the second; the result is null if none qualifies.
                return AttackDatases.FirstOrDefault(x => (stamina == null || stamina.CanDrow(x)) && rnd < x.Chance);
            }
        }

        public bool IsCooldowned(AIAttackBalance attack)
        {
            // A null attack counts as not ready, so IsActive is false when RandomizeAttack found
            // nothing.
            return attack != null && (_cooldownTimer.ContainsKey(attack.AttackId) == false || Time.time > _cooldownTimer[attack.AttackId]);
        }

        public float AttackDistance => ActiveAttack.AttackDistance + Parent.AttackDistanceBonus;

        /// <summary>
        /// Point on the line from the target toward this entity, AttackDistance away from the
        /// target. Example: with the target at (0,0,0), the entity at (10,0,0) and AttackDistance
        /// 2, the result is (2,0,0).
        /// </summary>
        public Vector3 Destination => Entity.Target.TargetObject.DamageReciever.transform.position 
                                      - (Entity.Target.TargetObject.DamageReciever.transform.position - Entity.transform.position).normalized * AttackDistance;

        public bool IsNear => (Entity.transform.position - Destination).magnitude < Entity.Move.NavAgent.stoppingDistance;

        public override bool IsInteruptable => false;
        public override bool IsActive
        {
            get
            {
                // Rerolls on every check, so the attack entered is the one rolled at the last
                // evaluation before Enter.
                _lastRandomAttack = RandomizeAttack;
                _isActiveCondition = Entity.Target.TargetObject != null && IsCooldowned( _lastRandomAttack);
                return _isActiveCondition;
            }
        }

        public override bool IsEnded
        {
            get
            {
                // Attack starts the cooldown, which makes IsActiveCooldowned false; from then on
                // the state ends when the animation finishes. Before the first attack this stays
                // false.
                return IsActiveCooldowned == false && IsAttackInProgress == false;
            }
        }

        public override void Initialize(Environment.SmartAI.SmartAI data)
        {
            base.Initialize(data);
            // Keeps only balance rows whose AttackSource equals this AI's behaviour balance name.
            AttackDatases =  DataBaseManager.BalanceDataBase.Table<AIAttackBalance>().
                Where(x => x.AttackSource == data.BehavourBalance.Name).ToArray();
        }

        public override void Enter()
        {
            base.Enter();
            
            
            ActiveAttack = _lastRandomAttack;
            // Animation events toggle attack colliders through ProcessAttackState; Exit removes
            // this handler.
            Entity.Attack.AnimatorListener.OnAttackChangeActive += ProcessAttackState;
            Entity.Move.NavAgent.updateRotation = false;
        }

        public override void Execute()
        {            
            if (!Entity.Target.TargetObject) return;

            if(!IsNear) Entity.Move.LerpSpeed(Entity.BehavourBalance.RunSpeed);
            else
            {
                // Zeroing velocity keeps the agent from sliding past the attack point, while the
                // reduced speed still lets MoveTo correct the position.
                Entity.Move.NavAgent.velocity = Vector3.zero; 
                Entity.Move.LerpSpeed(Entity.BehavourBalance.WalkSpeed / 2);
            }

            Entity.Move.MoveTo(Destination);

            // Attack sets a fresh cooldown, so this fires only once per cooldown period while the
            // state stays active.
            if (IsNear && IsRotated && IsActiveCooldowned) Attack();
        }

        public override void Exit()
        {
            base.Exit();
            // Undoes the isStopped set by Attack so later states can move the agent.
            Entity.Move.NavAgent.isStopped = false;
            Entity.Attack.AnimatorListener.OnAttackChangeActive -= ProcessAttackState;
            // Clears a trigger that was set but not yet consumed, so it cannot fire during another
            // state.
            Entity.Attack.Animator.ResetTrigger(AnimatorAttackTrigger);
            Entity.Move.NavAgent.updateRotation = true;
            Entity.Move.LerpSpeed(0);
          
            _damageTargets.Clear();
        }

        private void Attack()
        {
            var stamina = Entity.FirstOrDefault<StaminaModule>();

            if(stamina)
                stamina.DrowStamina(ActiveAttack.StaminaValue);  
            
            // The entry is removed first because Dictionary.Add throws on an existing key.
            _cooldownTimer.Remove(ActiveAttack.AttackId);
            _cooldownTimer.Add(ActiveAttack.AttackId, Time.time + ActiveAttack.AttackCooldown);
            Entity.Move.NavAgent.isStopped = true;
            Entity.Attack.Animator.SetTrigger(AnimatorAttackTrigger);
            Entity.Attack.Animator.SetInteger(AnimatorAttackId, ActiveAttack.AttackId);            

            if (Entity.Attack.AttackSounds)
                Entity.Attack.AttackSounds.Play(Entity.DamageReciever.AudioSource);
        }

        private Patterns.Portable.GameConditions.ColliderCondition GetActiveCondition(int conditionId)
        {
            // Out-of-range ids are clamped: with 3 colliders, id 5 uses index 2 and id -1 uses
            // index 0.
            if (Entity.Attack.AttackColliders.Length > 0)
                return Entity.Attack.AttackColliders[Mathf.Clamp(conditionId, 0, Entity.Attack.AttackColliders.Length - 1)];

            return null;
        }

        private void ProcessAttackState(bool state, int i)
        {
            var attack = GetActiveCondition(i);
            if (state) attack.OnHitTransform += ListenAttackTrigger;
            else
            {
                // Clearing the list on deactivation lets the next swing hit the same receivers
                // again.
                _damageTargets.Clear();
                attack.OnHitTransform -= ListenAttackTrigger;
            }

            attack.SetActive(state);
        }
        
        private void ListenAttackTrigger(Transform target)
        {
            var damageReciever = target.GetComponent<DamageReciever>();

            // Members of this entity's group are never damaged.
            if (Entity.GroupPart && Entity.GroupPart.Group.HasMember(target)) return;
            
            if (damageReciever != null && damageReciever != Entity.DamageReciever && _damageTargets.Contains(damageReciever) == false)
            {
                _damageTargets.Add(damageReciever);
                damageReciever.ProcessDamage( ActiveAttack, Entity.transform, null);
            }
        }
    }
}
