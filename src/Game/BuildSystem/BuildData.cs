/*
 * A build piece that carries connection dots from a CarcassData asset. While another piece is
 * being placed, it spawns pooled marker objects at each of its dots whose BuildType matches the
 * incoming piece, and removes them when placement ends. An editor context action bakes child dot
 * transforms into a new CarcassData asset. GetRoots reads neighbouring elements from the matrix
 * that holds this piece.
 */
using System.Collections.Generic;
using System.Linq;
using Game.BuildSystem.Matrix;
using Game.Environment.Effector;
using Patterns.Portable.Extensions;
using Patterns.Portable.Singletons;
using SciptableObjects;
using SciptableObjects.Buildings;
using Systems.Pool;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.BuildSystem
{
    [System.Serializable]
    public class BuildData : BuildObject
    {
        [FormerlySerializedAs("ConnectionDots")]
        [SerializeField] public CarcassData CarcassAsset;
        public ConnectionDot[] DotsData;

        [SerializeField] private Transform _carcassTransform;
        public List<GameObject> VisualDots = new List<GameObject>();
        public GameObject VisualDotPrefab;

        /// <summary>
        /// Falls back to the object's own transform when no carcass transform is assigned, so
        /// callers never get null.
        /// </summary>
        [SerializeField]
        public Transform CarcassTransform
        {
            get
            {
                if (_carcassTransform == null)
                {
                    return transform;
                }

                return _carcassTransform;
            }
        }

        /// <summary>
        /// Only the asset's dots whose BuildType equals type are returned; an empty array means
        /// nothing of that type can attach.
        /// </summary>
        public CarcassDot[] GetPoint(BuildType type)
        {
            return CarcassAsset.Dots.Where(x => x.BuildType == type).ToArray();
        }

        /// <summary>
        /// Uses the first matrix index found for this piece as the corner, then gathers elements
        /// over a fixed (2,0,2) span. Elements that are not BuildData come back as null entries.
        /// </summary>
        public BuildData[] GetRoots(Vector3 size)
        {
            BuildObject[][][] Matrix = SingletonMono<MatrixManager>.Instance.FindMatrixById(MatrixId).Elements;

            Vector3 leftCorner = Matrix.FindIndexes<BuildObject>(this)[0];

            IEnumerable<BuildObject> arraya = Matrix.GetElements<BuildObject>(leftCorner, new Vector3(2,0,2));

       


            return arraya.Select(x => x as BuildData).ToArray();
        }


        [ContextMenu("SaveDots")]
        public void SaveDots()
        {
            CarcassData align = ScriptableObject.CreateInstance<CarcassData>();

            CarcassDot[] carcassDots = new CarcassDot[DotsData.Length];

            for (int i = 0; i < carcassDots.Length; i++)
            {
                carcassDots[i] = new CarcassDot();
                carcassDots[i].WorldLocalDelta = DotsData[i].BuildTransform.localPosition;
                carcassDots[i].WorldLocalRotation = DotsData[i].BuildTransform.localRotation;
                carcassDots[i].MatrixLocalDelta = DotsData[i].Delta;
                carcassDots[i].Name = DotsData[i].BuildTransform.gameObject.name;
                carcassDots[i].BuildType = DotsData[i]._buildType;
            }

            align.Dots = carcassDots;
            ScriptableObjectUtility.SaveAsset(align);
        }

        /// <summary>
        /// Subscribes to the static OnPlacingData event. OnDisable clears the markers before
        /// unsubscribing, so a disabled piece leaves none behind.
        /// </summary>
        public override void OnEnable()
        {
            base.OnEnable();
            BuildController.OnPlacingData += SetActiveConnectionDots;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            SetActiveConnectionDots(null);
            BuildController.OnPlacingData -= SetActiveConnectionDots;
        }


        public void SetActiveConnectionDots(PlacingData data)
        {
            // Null means placement ended, and a match means this piece is the one being placed, so
            // it shows no dots on itself. In both cases the markers are returned to the pool.
            if (data == null || data.BuildObject == this)
            {
                for (int i = 0; i < VisualDots.Count; i++)
                {
                    // Unity objects test false once destroyed, so despawning is skipped when the
                    // pool is gone; the list is still cleared.
                    if (AutoMonoSingleton<SmartPool>.Instance)
                    {
                        AutoMonoSingleton<SmartPool>.Instance.Despawn(VisualDots[i]);
                    }
                }

                VisualDots.Clear();
                return;
            }

            if (CarcassAsset != null)
            {
                foreach (CarcassDot item in CarcassAsset.Dots.Where(x => x.BuildType == data.BuildObject.BuildType))
                {
                    GameObject _dotGameObject = AutoMonoSingleton<SmartPool>.Instance.Spawn(VisualDotPrefab);
                    BuildObject _visualBuildObject = _dotGameObject.GetComponent<BuildObject>();

                    if (_visualBuildObject)
                    {
                        // Each marker is given this piece as Parent and the same MatrixId.
                        _visualBuildObject.Parent = this;
                        _visualBuildObject.MatrixId = MatrixId;
                    }
                    VisualDots.Add(_dotGameObject);
                    // Uses the same offset formula as ConnectCheck, so a marker sits where a
                    // snapped piece would land. The dot rotation is not applied to markers.
                    _dotGameObject.transform.position = CarcassTransform.position + transform.TransformVector(item.WorldLocalDelta);
                }
            }
            else
            {
                Debug.Log("Carcass Asset NotFound");
            }
        }
    }
}
