using System;
using Game.BuildSystem;
using UnityEngine;

namespace SciptableObjects.Buildings
{
    /// <summary>
    /// Connection layout of a structure piece: the dots other pieces snap to, and the rotation
    /// step each piece type turns by while being placed.
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObjects/Buildings/Carcass Data")]
    public class CarcassData : ScriptableObject
    {
        public CarcassDot[] Dots = new CarcassDot[0];
        public CarcassRotationStep[] RotationSteps = new CarcassRotationStep[0];
    }

    /// <summary>
    /// One snap point: where a piece of BuildType goes relative to the carcass (world-local
    /// offset and rotation) and which grid cell that is relative to the root cell.
    /// </summary>
    [Serializable]
    public class CarcassDot
    {
        public string Name;
        public BuildType BuildType;
        public Vector3 WorldLocalDelta;
        public Quaternion WorldLocalRotation = Quaternion.identity;
        public Vector3 MatrixLocalDelta;
    }

    /// <summary>
    /// Rotation applied on each rotate press for pieces of BuildType, around the up axis.
    /// </summary>
    [Serializable]
    public class CarcassRotationStep
    {
        public BuildType BuildType;
        public float Angle = 90f;

        public Quaternion RotationStep => Quaternion.Euler(0f, Angle, 0f);
    }
}
