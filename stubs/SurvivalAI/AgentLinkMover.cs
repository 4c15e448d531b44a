// Stand-in for the maker's PG.Survival.AI.AgentLinkMover: gives the velocity that carries a NavMeshAgent across its current off-mesh link.
using UnityEngine;
using UnityEngine.AI;

namespace PG.Survival.AI
{
    public class AgentLinkMover : MonoBehaviour
    {
        private NavMeshAgent _agent;

        /// <summary>Toward the end of the link at the agent's speed; zero when the agent is not on a link.</summary>
        public Vector3 DesiredVelovicty
        {
            get
            {
                if (_agent == null)
                    _agent = GetComponent<NavMeshAgent>();
                if (_agent == null || !_agent.isOnOffMeshLink)
                    return Vector3.zero;

                Vector3 toEnd = _agent.currentOffMeshLinkData.endPos - transform.position;
                return toEnd.normalized * _agent.speed;
            }
        }
    }
}
