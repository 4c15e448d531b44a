using UnityEngine;

namespace Game.ShipWreck
{
    /// <summary>
    /// One kind of debris a wreck may hold: obj is placed up to count times, each with chance, at
    /// additivePosition from a random point of the wreck; rotation is its base rotation (Euler),
    /// randomRotation the most it is turned at random, and mat, when set, replaces all of its
    /// materials.
    /// </summary>
    [System.Serializable]
    public class WreckData
    {
        public GameObject obj;
        public int count = 1;
        [Range(0f, 1f)]
        public float chance = 1f;
        public Vector3 additivePosition;
        public Vector3 rotation;
        public Vector3 randomRotation;
        public Material mat;
    }
}
