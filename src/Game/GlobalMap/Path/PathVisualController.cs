/*
 * Draws the trip's corners as a line and moves the boat every frame to the point for the
 * clock-based progress, so the boat's position follows time rather than agent steering.
 */
using Game.Environment;
using UnityEngine;
using UnityEngine.AI;
using Patterns.Portable.Singletons;

namespace Game.GlobalMap.Path
{

    public class PathVisualController : LogicComponent<PathManager>
    {
        [SerializeField]
        private NavMeshAgent _agent;

        [SerializeField]
        private LineRenderer _renderer;

        [SerializeField]
        private Material _material;

        public void SetActive(PathData data)
        {
            bool state = data != null;

            if (state)
            {
                // _agent is set only here, so UpdateController needs an earlier SetActive call
                // with data.
                _agent = BoatManager.Instance.boatController._agent;
            }
            _renderer.enabled = state;
            UpdateController();
        }

        public void UpdateController()
        {
            if (Entity.Data == null)
            {
                return;
            }

            _renderer.positionCount = Entity.Data.Path.Length;
            _renderer.SetPositions(Entity.Data.Path);
            // Texture tiling grows with the remaining distance: 250 units gives 2.5 repeats.
            _material.mainTextureScale = new Vector2(_agent.remainingDistance / 100, 1);

           
            float progress = Entity.Data.Progress;
            Vector3 position = Entity.Data.EvaluetePosition(progress);

            BoatManager.Instance.boatController.NavMeshMovePosition(position);
        }

    }
}
