/*
 * Component that builds and drives an AnimalBehaviour for the SmartAI on the same object. Awake
 * clears any serialized instance, Initialize creates one at most once, and Execute forwards each
 * tick to it, so Initialize must run before Execute.
 */
using UnityEngine;
using Patterns.Portable.SimpleStateMachine;

namespace Game.SmartAI.Behaviour
{
    public class AnimalBehaviourManager : AbstractAIBehaviour
    {
        [SerializeField] Game.Environment.SmartAI.SmartAI _entity;
        [SerializeField] AnimalBehaviour _behaviour;

        private Game.Environment.SmartAI.SmartAI Entity
        {
            get
            {
                // Looks the component up only while unset, then reuses the cached reference.
                if (!_entity)
                {
                    _entity = GetComponent<Game.Environment.SmartAI.SmartAI>();
                }
                return _entity;
            }
        }

        public override SimpleManagerState<Game.Environment.SmartAI.SmartAI> BehaviourRoot
        {
            get { return _behaviour; }
        }

        void Awake()
        {
            _behaviour = null;
        }

        public override void Initialize(Game.Environment.SmartAI.SmartAI data)
        {
            if (_behaviour == null)
            {
                _behaviour = new AnimalBehaviour(data);
            }
        }

        /// <summary>
        /// Can be run from the inspector context menu, using the lazily cached Entity.
        /// </summary>
        [ContextMenu("Initialize")]
        public override void Initialize()
        {
            Initialize(Entity);
        }

        public override void Execute()
        {
            BehaviourRoot.Execute();
        }
    }
}
