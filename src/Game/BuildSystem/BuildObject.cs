/*
 * A placeable building piece. It records which matrix (grid of joined pieces) it belongs to and
 * its Size in cells, and holds colliders and behaviours that stay off until placement. Place turns
 * those on, spawns a nav mesh child for walkable types, initializes the instance id and can save
 * the piece. A piece with MatrixId 0 is saved and removed as a free object through
 * BuildSaveModule. A piece in a matrix is handed to MatrixManager when the owning entity raises
 * its destroy event.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Game.BuildSystem.Matrix;
using Game.Environment;
using Game.Interaction;
using Game.Player;
using static Patterns.Base;
using Patterns.Portable.Extensions;
using Patterns.Portable.Singletons;
using Patterns.SaveSystems;
using Patterns.SaveSystems.Interfaces;
using UnityEngine;

#endregion

namespace Game.BuildSystem
{
    /// <summary>
    /// Pairs a child object with a local offset. SetActiveCombines doubles the offset and converts
    /// it to world space to find the child that matches a neighbour's direction.
    /// </summary>
    [Serializable]
    public class GameObjectVector3Pair
    {
        public GameObject first;
        public Vector3 second;
    }

    [Serializable]
    public class BuildObject : LogicComponent<DestroyableObject>, IMatrixPart
    {
        public BuildData Parent;

        [SerializeField] public BuildType BuildType;

        /// <summary>
        /// A value of 0 means the piece is in no matrix; Save and OnGameDestroy branch on it.
        /// </summary>
        [Tooltip("Leave it ZERO!")] [SerializeField]
        private int _matrixId;

        public int MatrixId
        {
            get { return _matrixId; }
            set { _matrixId = value; }
        }

        public string[] Tags;

        private BoxCollider _buildCollider;

        [Header("Important: Use \"InitColliders\"!")] [SerializeField]
        protected List<Collider> _colliders;

        public GameObjectVector3Pair[] combineDeactivate;

        [Tooltip("Behaviours That activates after place")] [SerializeField]
        private MonoBehaviour[] _activateBehaviours;

        private GameObject _dynamicNavMesh;

        [Header("SaveGameFiles Instance")] [SerializeField]
        private ConstantInstanceID _constantInstanceId;

        /// <summary>
        /// Size.y is the piece's height in cells. Matrix.SetElement writes the piece into that many
        /// stacked cells, and ExpandMatrixWithElement adds Size.y - 1 to the vertical growth.
        /// </summary>
        [Header("Important: Set Size! ")]
        [Tooltip("Bug: Wrong Matrix Incert! ")]
        [SerializeField]
        public Vector3 Size = Vector3.up;

        /// <summary>
        /// This quaternion is a 180 degree turn about Y. It negates x and z and keeps y of the
        /// incoming direction before that direction is compared with this piece's offsets.
        /// </summary>
        private Quaternion quaternion180Y = new Quaternion(0, 1, 0, 0);

        /// <summary>
        /// The handler is subscribed only when the entity exists. OnDisable removes it the same
        /// way, so repeated enable/disable cycles do not stack handlers.
        /// </summary>
        public virtual void OnEnable()
        {
            if (Entity)
            {
                Entity.OnDestroyHandler += OnGameDestroy;
            }
        }

        public virtual void OnDisable()
        {
            if (Entity)
            {
                Entity.OnDestroyHandler -= OnGameDestroy;
            }
        }

        public void OnGameDestroy()
        {
            if (MatrixId == 0)
            {
                BuildSaveModule.Remove(gameObject, ConstantInstanceId.HandlerId);
            }
            else
            {
                MatrixManager.Instance.DeleteElementWithDependencies(this);
            }
        }

        /// <summary>
        /// The collider is found lazily: first on this object, then the first one among the
        /// children. A found collider is cached, but a miss is logged and the search runs again on
        /// every read, because null is not cached.
        /// </summary>
        public BoxCollider BuildCollider
        {
            get
            {
                if (this._buildCollider != null)
                {
                    return this._buildCollider;
                }

                this._buildCollider = GetComponent<BoxCollider>();
                
                if (this._buildCollider == null)
                {
                    this._buildCollider = GetComponentInChildren<BoxCollider>();
                }
                if (this._buildCollider == null)
                {
                    Debug.LogError("[BuildObject] get_BuildCollider : BoxCollider Not Found " + gameObject.name);
                }

                return this._buildCollider;
            }
            set { this._buildCollider = value; }
        }

        /// <summary>
        /// Editor-time setup: collects every collider on this object and its children and disables
        /// them. They stay off until Place calls ActivateColliders.
        /// </summary>
        [ContextMenu("Init Colliders")]
        protected void InitColliders()
        {
            _colliders = new List<Collider>();
            _colliders.AddRange(GetComponentsInChildren<Collider>());

            foreach (var collider in _colliders)
            {
                collider.enabled = false;
            }
        }

        /// <summary>
        /// Null entries are skipped, so colliders destroyed after InitColliders ran are ignored.
        /// </summary>
        public void ActivateColliders()
        {
            foreach (var iCollider in _colliders)
            {
                if (iCollider != null)
                {
                    iCollider.enabled = true;
                }
            }
        }

        /// <summary>
        /// Finds the first entry whose doubled local offset, in world space, equals the flipped
        /// neighbour direction; both sides are passed through Round(0.1f) before comparison. For
        /// example, on an unrotated, unscaled piece, offset (0.5,0,0) becomes (1,0,0), which
        /// matches an incoming (-1,0,0) after the flip.
        /// </summary>
        public void SetActiveCombines(Vector3 worldSpaceCombines, bool state = false)
        {
            worldSpaceCombines = quaternion180Y * worldSpaceCombines;
            // A zero direction means the neighbour is this piece itself, so nothing changes.
            if (worldSpaceCombines == Vector3.zero)
            {
                Debug.LogWarning("[BuildObject] Found My Self");
                return;
            }

            GameObjectVector3Pair result = null;
            foreach (var comb in combineDeactivate)
            {
                var worldlocal = this.transform.TransformVector(comb.second * 2f);
                var b = worldlocal.Round(0.1f) == worldSpaceCombines.Round(0.1f);
                if (b)
                {
                    result = comb;
                    break;
                }
            }

            if (result != null && result.first != null)
            {
                // Only the first matching child is set to the given state.
                result.first.SetActive(state);
            }
        }
        /// <summary>
        /// Editor helper: fills the list with this object's InteractableModule components and
        /// disables them until ActivateBehaviours runs on placement.
        /// </summary>
        [ContextMenu("Find Interactables")]
        void Find()
        {
            _activateBehaviours = new MonoBehaviour[0];
            _activateBehaviours = GetComponents<InteractableModule>().ToArray();
            foreach (var monoBehaviour in _activateBehaviours)
            {
                monoBehaviour.enabled = false;
            }
        }

        /// <summary>
        /// Behaviours, colliders and the nav mesh are set up first. Initialize then runs before
        /// Save reads the handler id. Loaders pass add = false so that a piece restored from the
        /// database is not written again.
        /// </summary>
        public void Place(IInstanceSave saveObject, bool add = true)
        {
            ActivateBehaviours();

            ActivateColliders();

            AddNavMesh();

            ConstantInstanceId.Initialize();
            if (add)
            {
                Save(saveObject);
            }
        }

        /// <summary>
        /// Only foundations, floors and stairs get a nav mesh child. It is spawned from the
        /// Resources prefab "DynamicNavMesh/&lt;BuildType&gt;" and parented to this piece. The
        /// field check keeps repeated Place calls from spawning a second one.
        /// </summary>
        public void AddNavMesh()
        {
            if (BuildType == BuildType.Foundation || BuildType == BuildType.Floor ||
                BuildType == BuildType.Stairs)
            {
                if (!_dynamicNavMesh)
                {
                    _dynamicNavMesh = AutoMonoSingleton<Systems.Pool.SmartPool>.Instance.Spawn(
                        Resources.Load<GameObject>("DynamicNavMesh/" + BuildType), transform.position, transform.rotation,
                        transform);
                }
            }
        }

        /// <summary>
        /// With no argument, any IInstanceSave on this object is used, and a handler id of 0 is
        /// initialized first. If no save component exists, the row is written with id 0. Pieces
        /// whose MatrixId is not 0 are not written here.
        /// </summary>
        public void Save(IInstanceSave saveObject = null)
        {
            if (saveObject == null)
            {
                saveObject = GetComponent<IInstanceSave>();
            }

            var instanceId = 0;
            if (saveObject != null)
            {
                if (saveObject.HandlerId == 0)
                {
                    saveObject.Initialize();
                }

                instanceId = saveObject.HandlerId;
            }

            if (MatrixId == 0)
            {
                BuildSaveModule.Add(gameObject, instanceId);
            }
        }

        public void ActivateBehaviours()
        {
            for (var i = 0; i < _activateBehaviours.Length; i++)
            {
                if (_activateBehaviours[i] != null)
                {
                    _activateBehaviours[i].enabled = true;
                }
            }
        }

        /// <summary>
        /// The id component is resolved on first read: the serialized reference, then a component
        /// on this object, and finally a newly added one.
        /// </summary>
        public ConstantInstanceID ConstantInstanceId
        {
            get
            {
                if (_constantInstanceId == null)
                {
                    _constantInstanceId = GetComponent<ConstantInstanceID>();
                }

                if (_constantInstanceId == null)
                {
                    _constantInstanceId = gameObject.AddComponent<ConstantInstanceID>();
                }

                return _constantInstanceId;
            }
        }

        [ContextMenu("Debug Matrix Position")]
        protected void DebugMatrixPosition()
        {
            var matrix = MatrixManager.Instance.FindMatrixById(MatrixId);
            var position = matrix.Elements.FindIndex(this);
            Debug.Log(MatrixId + " " + position);
        }
    }
}
