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

            // shift is used as an area index in the mask; the default of -1 shifts by 31 because
            // C# masks the shift count to five bits.
            if (NavMesh.SamplePosition(_targeTranform.position, out _navHit, 10, 1 << shift))
            {
                _agent.SetDestination(_navHit.position);
            }
        }
    }
}
