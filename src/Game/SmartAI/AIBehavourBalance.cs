/*
 * Serializable tuning data for an AI, exposed through IMoveBehaviourBalance and ITameBalance. It
 * holds identity, hunger, tame health, radii, speeds, and several chance and threshold values.
 * Fields marked SerializeField can be set in the Inspector. The rest have no serialized backing
 * and start at their defaults, zero or null for Name. Most setters are protected or private, so
 * only this class or its subclasses write them.
 */
using Game.SmartAI.Behaviour.AnimalStates;
using Systems;
using UnityEngine;

namespace Game.SmartAI
{
    [System.Serializable]
    public class AIBehavourBalance : IMoveBehaviourBalance, ITameBalance
    {
        public int Id { get; protected set; }
        public string Name { get; protected set; }

        [SerializeField]
        private int _hunger;
        public int Hunger
        {
            get{ return _hunger;}
            protected set{ _hunger = value;}
        }

        private float _tameHealth;
        /// <summary>
        /// The only property with a public setter, so outside code can change it at runtime.
        /// </summary>
        public float TameHealth
        {
            get{ return _tameHealth;}
            set{ _tameHealth = value;}
        }

        [SerializeField]
        private float _reactionRadius;
        public float ReactionRadius
        {
            get { return _reactionRadius; }
            protected set { _reactionRadius = value; }
        }
		
		[SerializeField]
        private float _patrolRadius;
        public float PatrolRadius
        {
            get { return _patrolRadius; }
            protected set { _patrolRadius = value; }
        }

        [SerializeField]
        private float _groupPatrolRadius;
        public float GroupPatrolRadius
        {
            get { return _groupPatrolRadius; }
            protected set { _groupPatrolRadius = value; }
        }

        [SerializeField]
        private float _stalkingRadius;
        public float StalkingRadius
        {
            get { return _stalkingRadius; }
            protected set { _stalkingRadius = value; }
        }

        /// <summary>
        /// New instances start at 4 for the stalking delay and 1.5 for the minimal distance. Every
        /// other serialized value starts at zero.
        /// </summary>
        [SerializeField]
        private float _stalkingDelay = 4f;
        public float StalkingDelay
        {
            get { return _stalkingDelay; }
            protected set { _stalkingDelay = value; }
        }

        [SerializeField]
        private float _minimalDistance = 1.5f;
        public float MinimalDistance
        {
            get { return _minimalDistance; }
            protected set { _minimalDistance = value; }
        }
        
        [SerializeField]
        private float _runSpeed;

        public float RunSpeed
        {
            get { return _runSpeed; }
            protected set { _runSpeed = value; }
        }

        [SerializeField]
        private float _walkSpeed;
        public float WalkSpeed
        {
            get { return _walkSpeed; }
            protected set { _walkSpeed = value; }
        }

        /// <summary>
        /// These chance and threshold values have private setters and no serialized field. Only
        /// this class can assign them, and otherwise they read as 0.
        /// </summary>
        private float _tauntChanceOnTargetHit;
        public float TauntChanceOnTargetHit
        {
            get { return _tauntChanceOnTargetHit; }
            private set { _tauntChanceOnTargetHit = value; }
        }

        private float _tauntChanceOnTargetBlock;
        public float TauntChanceOnTargetBlock
        {
            get { return _tauntChanceOnTargetBlock; }
            private set { _tauntChanceOnTargetBlock = value; }
        }

        private float _blockChanceOnDamageReceived;

        public float BlockChanceOnDamageReceived
        {
            get { return _blockChanceOnDamageReceived; }
            private set { _blockChanceOnDamageReceived = value; }
        }

        private float _blockChanceOnDamageBlocked;
        public float BlockChanceOnDamageBlocked
        {
            get { return _blockChanceOnDamageBlocked; }
            private set { _blockChanceOnDamageBlocked = value; }
        }

        private float _healthTreshold;

        public float HealthTreshold
        {
            get { return _healthTreshold; }
            private set { _healthTreshold = value; }
        }
    }
}
