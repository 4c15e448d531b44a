// Stand-in for RootMotion FinalIK's AimIK and its aim solver: a plain store of the aimed transform, axis, target and bone weights.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class IKSolver
    {
        [System.Serializable]
        public class Bone
        {
            public float weight = 1f;
        }

        public float IKPositionWeight = 1f;
    }

    [System.Serializable]
    public class IKSolverAim : IKSolver
    {
        /// <summary>The transform that is turned to aim, along its local axis.</summary>
        public Transform transform;
        public Vector3 axis = Vector3.forward;
        public Transform target;
        public Bone[] bones = new Bone[0];

        /// <summary>The aim axis in world space.</summary>
        public Vector3 transformAxis => transform.rotation * axis;
    }

    public class AimIK : MonoBehaviour
    {
        public IKSolverAim solver = new IKSolverAim();
    }
}
