using UnityEngine;

namespace Game
{
    /// <summary>
    /// One cell of the water grid: its snapped position, the water tile (go) and the ground tile
    /// standing there.
    /// </summary>
    [System.Serializable]
    public struct PairVector3GameObject
    {
        public Vector3 vector;
        public GameObject go;
        public GameObject ground;
    }
}
