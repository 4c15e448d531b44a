/*
 * Keeps a square grid of pooled water tiles, each paired with a ground tile, around a followed
 * transform. Init sizes the grid to raduis / scale cells per side. Update moves each cell's tiles
 * whenever that cell's target position changes, spawning them on first use and reusing them
 * afterwards.
 */
using Patterns;
using Patterns.Portable.Singletons;
using Systems.Pool;
using UnityEngine;
using System.Collections.Generic;

namespace Game
{

    public class WaterManager : MonoBehaviour
    {
        public Transform FollowTransform;

        public GameObject WaterPrefab;
        public GameObject GroundPrefab;
        public int raduis = 200;
        public int scale = 100;
        public Vector3 spawnOffset;
        public Vector3 spawnGroundOffset;

        public List<GameObject> spawned;

        public PairVector3GameObject[][] positionToSpawn;
        public Vector3 PositionToSpawn;
        float _timer = float.MinValue;

        void Start()
        {
            Init();
        }
        [ContextMenu("Init")]
        void Init()
        {
            // Integer division: raduis 200 and scale 100 give a 2 x 2 grid, and a raduis smaller
            // than scale gives an empty one.
            positionToSpawn = new PairVector3GameObject[raduis / scale][];

            for (int i = 0; i < positionToSpawn.Length; i++)
            {
                positionToSpawn[i] = new PairVector3GameObject[raduis / scale];
            }
        }

        void Update()
        {
            if (!FollowTransform)
            {
                return;
            }
            if (Time.time < _timer + 0.3f)
            {
                _timer = Time.time;
                return;
            }
            if (positionToSpawn != null)
            {
                for (int i = 0; i < positionToSpawn.Length; i++)
                {
                    for (int j = 0; j < positionToSpawn[i].Length; j++)
                    {

                        // The rounded follow position is flattened to the XZ plane, offset by
                        // whole cells and shifted back by half the radius; with rounded position
                        // (300, y, 500), scale 100 and raduis 200, cell [0][0] lands at (200, 0,
                        // 400) and cell [1][1] at (300, 0, 500).
                        Vector3 pos = Vector3.Scale(Patterns.Base.Round(FollowTransform.position, scale), Vector3.forward + Vector3.right) + new Vector3(scale * i, 0, scale * j) - new Vector3(raduis / 2, 0, raduis / 2);
                        // Tiles move only when their cell's target changes, so a still target
                        // costs no transform writes.
                        if (positionToSpawn[i][j].vector != pos)
                        {
                            positionToSpawn[i][j].vector = pos;
                            if (positionToSpawn[i][j].go == null)
                            {
                                positionToSpawn[i][j].go = SmartPool.Instance.Spawn(WaterPrefab);
                                positionToSpawn[i][j].go.transform.SetParent(transform);
                            }
                            if (positionToSpawn[i][j].ground == null)
                            {
                                positionToSpawn[i][j].ground = SmartPool.Instance.Spawn(GroundPrefab);
                                positionToSpawn[i][j].ground.transform.SetParent(transform);

                            }
                            positionToSpawn[i][j].ground.transform.position = pos + spawnGroundOffset;
                            positionToSpawn[i][j].go.transform.position = pos;
                        }
                    }
                }
            }
        }
    }
}
