using UnityEngine;
using UnityEngine.AI;

namespace Patterns
{
    public class SimpleNavMeshController : MonoBehaviour
    {

        [SerializeField]private Transform _targeTranform;
        [SerializeField] private NavMeshAgent _agent;
        private NavMeshHit _navHit;

        [SerializeField]private int shift = -1;
        void Update()
        {
            if (!_agent || !_targeTranform)
            {
                return;
            }

            // shift is used as an area index in the mask; a negative value (the default of -1)
            // selects all areas.
            if (NavMesh.SamplePosition(_targeTranform.position, out _navHit, 10, shift < 0 ? NavMesh.AllAreas : 1 << shift))
            {
                _agent.SetDestination(_navHit.position);
            }
        }
    }
}
