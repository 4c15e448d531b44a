/*
 * Interaction modules share an abstract contract, and InteractableObject implements it for a typed
 * entity. While enabled, each object is registered in an InteractableList. In Awake it also
 * registers with an InteractableManagerModule on the same object, if there is one. Add and Remove
 * switch an outline highlight through OutlineEffector, and IconPosition places an icon above the
 * object.
 */
using UnityEngine;
using Game.Environment;
using Game.Environment.Effector;
using UnityEngine.SceneManagement;
using SciptableObjects.SerializableList;
using Patterns.Modularity;

namespace Game.Interaction
{
    /// <summary>
    /// OnEnable, OnDisable and Update are public abstract members, so every subclass must supply
    /// Unity's messages itself; OnStateEnter defaults to doing nothing.
    /// </summary>
    public abstract class InteractableModule : MonoModule<MonoBehaviour>, IInteractable
    {
        public InteractableList InteractableList;
        public abstract float InteractTime { get; }
        public abstract Collider Collider { get; set; }
        public abstract string MenuName { get; }
        public abstract bool IsActive { get; set; }
        public abstract void Use();
        public abstract void Remove();
        public abstract void Add();
        public abstract void OnEnable();
        public abstract void OnDisable();
        public abstract void Update();

        public virtual void OnStateEnter()
        {

        }
    }

    public abstract class InteractableObject<T> : InteractableModule where T : MonoBehaviour
    {
        /// <summary>
        /// Casts the module's entity to T; the result is null when the entity is of another type.
        /// </summary>
        public T Entity => _entity as T;
        private Collider _collider;

        [SerializeField]
        private OutlineEffector _outlineEffector;


        [Header("Interaction")]
        [SerializeField]
        private Vector3 Offset = Vector3.up;
        /// <summary>
        /// Follows activeInHierarchy only; assigned values are ignored.
        /// </summary>
        public override bool IsActive { get => gameObject.activeInHierarchy; set { } }
        public override string MenuName => "Use";
        /// <summary>
        /// The first child collider is found and cached the first time it is needed; an assigned
        /// collider takes its place.
        /// </summary>
        public override Collider Collider { get => (_collider) ? _collider : (_collider = GetComponentInChildren<Collider>()); set => _collider = value; }
        /// <summary>
        /// Falls back to a component on the same object when none is assigned; it stays null if
        /// there is none.
        /// </summary>
        protected OutlineEffector OutlineEffector
        {
            get
            {
                if (_outlineEffector == null)
                {
                    _outlineEffector = GetComponent<OutlineEffector>();
                }                             
                return _outlineEffector;
            }
        }

        /// <summary>
        /// Zero, so interaction has no duration.
        /// </summary>
        public override float InteractTime { get => 0; }

        /// <summary>
        /// A world-space point at Offset from the pivot, one unit up by default.
        /// </summary>
        public Vector3 IconPosition => transform.position + Offset;

        /// <summary>
        /// Registering with a manager on the same object lets it forward Update and Use to this
        /// module.
        /// </summary>
        protected virtual void Awake()
        {
            InteractableManagerModule manager = GetComponent<InteractableManagerModule>();
            if (manager != null)
            {
                manager.Register(this);
            }
        }

        public override void OnEnable()
        {
            if (InteractableList != null)
            {
                InteractableList.Register(this);
            }
            else
            {
                // Without a list the object is never registered, so it cannot be interacted with.
                Debug.LogWarning("[InteractionObject] Cant Interacti with : " + gameObject.name + ". No List!");
            }
        }

        public override void Update()
        {

       
        }

        public override void OnDisable()
        {
            if (InteractableList != null)
            {
                InteractableList.Unregister(this);
            }
        }

        public override void OnStateEnter()
        {

        }

        public override void Add()
        {
            // A missing effector only logs a warning, so the highlight is skipped rather than
            // failing.
            if(OutlineEffector == null)
            {
                Debug.LogWarning("No OutlineEffector " + gameObject.name);
                return;
            }
            OutlineEffector.SetOutline(true);
        }

        public override void Remove()
        {
            if (OutlineEffector == null)
            {
                Debug.LogWarning("No OutlineEffector " + gameObject.name);
                return;
            }
            OutlineEffector.SetOutline(false);
        }
    }

}
