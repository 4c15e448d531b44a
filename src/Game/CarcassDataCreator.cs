/*
 * An editor tool that rewrites a CarcassData asset from marker transforms. Each marker becomes a
 * CarcassDot with this component's build type and the marker's position in this object's local
 * space. Its matrix offset is 1, 2, 3 and so on along X, in marker order.
 */
#region

using System.Linq;

#endregion

namespace Game
{
    using Game.BuildSystem;
    using SciptableObjects.Buildings;
    using UnityEngine;

    public class CarcassDataCreator : MonoBehaviour
    {
        [SerializeField] private Transform[] dots;
        public BuildType BuildType;
        public CarcassData dataToFill;
        public int delta;

        [ContextMenu("Rewrite Carcass data")]
        public void Set()
        {
            // Resetting delta restarts the numbering at 1. The Select lambda increments it once
            // per marker as ToArray enumerates the markers in order.
            delta = 0;
            CarcassDot[] data = dots.Select((x) =>
            {
                delta++;
                return new CarcassDot()
                {
                    BuildType = BuildType,
                    WorldLocalDelta = transform.InverseTransformPoint(x.transform.position),
                    MatrixLocalDelta = Vector3.right*delta
                };
            }).ToArray();
            dataToFill.Dots = data;
        }
    }
}
