/*
 * Base contract for an AI behaviour component. It exposes a state machine root typed on SmartAI,
 * runs through Execute, and has two Initialize forms, with or without a SmartAI.
 */
using Game.Environment.SmartAI;
using Patterns.Interfaces;
using Patterns.Portable.SimpleStateMachine;
using UnityEngine;

namespace Game.SmartAI.Behaviour
{
    public abstract class AbstractAIBehaviour : MonoBehaviour,
        IExecutable,
        IInitializable<Game.Environment.SmartAI.SmartAI>
    {
        public abstract SimpleManagerState<Game.Environment.SmartAI.SmartAI> BehaviourRoot { get; }
        public abstract void Execute();

        public abstract void Initialize(Game.Environment.SmartAI.SmartAI data);

        public abstract void Initialize();
    }
}
