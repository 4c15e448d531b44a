using UnityEngine;

namespace Game.Character.PlayerAttack
{
    /// <summary>
    /// A fishing float: a shell with a line drawn from the rod tip to the float.
    /// </summary>
    public class CorkBehaviour : RigidbodyShellBehaviour
    {
        public LineRenderer Line;

        private LineRenderer LineRenderer
        {
            get
            {
                if (Line == null)
                {
                    Line = GetComponentInChildren<LineRenderer>();
                }
                return Line;
            }
        }

        /// <summary>
        /// Shows the line through the given points; no points hides it.
        /// </summary>
        public void LineSetActive(params Vector3[] points)
        {
            var line = LineRenderer;
            if (line == null)
            {
                return;
            }
            bool state = points != null && points.Length > 1;
            line.enabled = state;
            if (!state)
            {
                line.positionCount = 0;
                return;
            }
            line.positionCount = points.Length;
            line.SetPositions(points);
        }

        private void OnDisable()
        {
            LineSetActive();
        }
    }
}
