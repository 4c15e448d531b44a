/*
 * Accounts for the costs of an active trip and provides estimates for the info panel. Each frame,
 * while PathManager has Data, UpdateController drains energy on non-drift trips, shows the
 * remaining time and wears the boat's durability by the agent's desired speed. SetActive copies
 * the trip speed onto the agent and shows or hides the timer. The distance-based estimates return
 * -1 when there is no boat.
 */
using Patterns.RangedFloat;
using System;
using UnityEngine;
using Patterns.Portable.Singletons;
using UnityEngine.AI;
using Game.Environment;

namespace Game.GlobalMap.Path
{
    public class PathTimeController : LogicComponent<PathManager>
    {
        /// <summary>
        /// PathManager uses MinValue as the drift speed and MaxValue as the normal speed.
        /// </summary>
        public RangedFloat Speed = new RangedFloat(1f, 100);
        /// <summary>
        /// Read only by OnValidate to place a debug ray along the path.
        /// </summary>
        public RangedFloatValue progress = new RangedFloatValue(0, 1, 0);
        [SerializeField] private NavMeshAgent _agent;

        public SerializedMetric _playerEnergy;

        public PathUIController _UiController;

        public static event Action OnTimeFinished;

        public float SecondsToTarget
        {
            // The agent's remaining path distance divided by the trip speed; this needs
            // Entity.Data to be non-null.
            get => BoatManager.Instance.boatController._agent.remainingDistance / Entity.Data.Speed;
        }

        private void Start()
        {
            _UiController.SetActive(false);
        }

        public void SetActive(bool state)
        {
            // Passing true requires Entity.Data to be set, because the trip speed is copied onto
            // the agent here.
            if(state && BoatManager.HasInstance)
            {
                _agent = BoatManager.Instance.boatController._agent;
                _agent.speed = Entity.Data.Speed;
            }

            _UiController.SetActive(state);
            UpdateController();
        }

        public float CalcutaleSecondsToPoint(Vector3 navMeshPoint)
        {
           if( BoatManager.Instance.boatController)
            {
                var value = (BoatManager.Instance.boatController.transform.position - navMeshPoint).magnitude / 1;

                return value;
            }
           else
            {
                return -1;
            }
        }

        public float CalcutaleEnergyToPoint(Vector3 navMeshPoint)
        {
            if (BoatManager.Instance.boatController)
            {
                var value = (BoatManager.Instance.boatController.transform.position - navMeshPoint).magnitude;
                // Twice the seconds needed at top speed: 500 units at MaxValue 100 costs 10. This
                // matches the drain of 2 per second in UpdateController.
                return (value / Speed.MaxValue) * 2;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// In the editor, draws a ray where the boat would sit at the progress slider's value.
        /// </summary>
        private void OnValidate()
        {
            if(Entity != null && Entity.Data != null)
            {
                Debug.DrawRay(Entity.Data.EvaluetePosition(progress.CurrentValue), Vector3.up * 100f, Color.red, 1);
            }
        }

        public void UpdateController()
        {
            if (Entity.Data != null)
            {
                // Energy falls by 2 per second, but only on trips that are not drifting.
                if(!Entity.Data.IsDrift)
                _playerEnergy.Metric.CurrentValue -= Time.deltaTime * 2;
                _UiController.UpdateTimer(Entity.Data.CurrentTime);

                if(BoatManager.Instance.boatController)
                {
                    // Durability drops by the distance the agent wants to cover this frame: a
                    // desired speed of 10 at 0.1 s costs 1.
                    BoatManager.Instance.boatController._durability.CurrentValue -= BoatManager.Instance.boatController._agent.desiredVelocity.magnitude * Time.deltaTime;
                }
            }

        }
    }
}
