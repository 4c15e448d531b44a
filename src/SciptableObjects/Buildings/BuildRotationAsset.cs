/*
 * Scriptable asset that holds rotation steps for the build system, editable in the inspector.
 */
using Game.BuildSystem;
using UnityEngine;

namespace SciptableObjects.Buildings
{
    [CreateAssetMenu]
    public class BuildRotationAsset : ScriptableObject
    {
        /// <summary>
        /// The five Foundation entries only give a newly created asset its defaults. Values saved
        /// in the asset replace them when it loads.
        /// </summary>
        public CarcassRotationStep[] RotationSteps = new CarcassRotationStep[5]
        {
            new CarcassRotationStep()
            {
                BuildType = BuildType.Foundation
            },
            new CarcassRotationStep()
            {
                BuildType = BuildType.Foundation
            },
            new CarcassRotationStep()
            {
                BuildType = BuildType.Foundation
            },
            new CarcassRotationStep()
            {
                BuildType = BuildType.Foundation
            },
            new CarcassRotationStep()
            {
                BuildType = BuildType.Foundation
            },
        };
    }
}
