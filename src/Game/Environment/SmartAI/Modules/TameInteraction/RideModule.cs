/*
 * Holds a tamed creature's seat transform and tracks the current rider. SetActive first releases
 * any existing rider. That means unparenting it, letting the nav agent rotate again and clearing
 * the behaviour state. A non-null rider is then parented at RideRoot, agent rotation is turned off
 * and the behaviour switches to RidedBehaviour. Disabling the component dismounts.
 */
using System;
using Game.SmartAI.Behaviour;
using Game.Interaction;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace Game.Environment.SmartAI.Modules.TameInteraction
{
    public class RideModule : LogicComponentManager<InteractableModule, SmartAITame>
    {
        public Transform RideRoot;        
        private Transform _rider;

        public bool IsRidable
        {
            // A creature with no RideRoot is never ridable.
            get { return _rider == null && RideRoot; }
        }

        private void Reset()
        {
            // Unity calls Reset in the editor when the component is added or reset. It reuses or
            // creates the RideInteractable and links it to this module.
            this.FirstOrCreate<RideInteractable>().Initialize(this);
        }

        private void OnDisable()
        {
            SetActive(null);
        }


        private void ProcessDie(SmartAI obj)
        {
            // The creature's death goes through the interactable, so the player's input and death
            // hook are released as well as the seat.
            this.FirstOrCreate<RideInteractable>().ProcessDie(null);
        }

        public void SetActive(Transform rider)
        {
            if (_rider != null)
            {
                _rider.SetParent(null);
                Entity.Entity.OnDieHandler -= ProcessDie;
                Entity.Entity.Move.NavAgent.updateRotation = true;
                Entity.Entity.Behaviour.ChangeState(null);
                
            }
            _rider = rider;
            if (_rider != null)
            {
                Entity.Entity.OnDieHandler += ProcessDie;
                Entity.Entity.Move.NavAgent.updateRotation = false;
                _rider.SetParent(RideRoot);
                _rider.localPosition = Vector3.zero;
                Entity.Entity.Behaviour.ChangeState(Entity.Entity.Behaviour.FirstOrDefault<RidedBehaviour>());
            }
        }
    }
}
