/*
 * Gives a scene object a nonzero id and a scene name; together they form the key under which its
 * state is saved. Zero marks an unassigned id. Initialize fills both values from the object's
 * instance id and its scene, and does nothing once an id exists.
 */
using UnityEngine;

using Game.Environment;
using Patterns.Interfaces;
using Patterns.SaveSystems.Interfaces;

namespace Patterns.SaveSystems
{
    [DisallowMultipleComponent]
    public class ConstantInstanceID : ComponentsManagerBase, IInstanceSave, IInitializable
    {
        [SerializeField] public int _handlerId;
        [SerializeField] private string _scene;

        public int HandlerId
        {
            get
            {
                // Reading the id assigns one on demand, so callers get a nonzero value whenever
                // the object is in a scene.
                if (_handlerId == 0)
                {
                    Initialize();
                }
                return _handlerId;
            }
            set
            {
                _handlerId = value;
            }
        }

        public string Scene
        {
            get
            {
                return _scene;
            }
            set
            {
                _scene = value;
            }
        }

        public string FullKey
        {
            get
            {
                // Example: scene "Forest" with id 1234 gives "Forest1234".
                return _scene + _handlerId;
            }
        }
        public override void Initialize(MonoBehaviour data)
        {
            base.Initialize(data);
            Initialize();
        }

        public override void Initialize()
        {
            // Objects outside a loaded scene, such as prefab assets, have no scene name and stay
            // unassigned.
            if (string.IsNullOrEmpty(gameObject.scene.name))
            {
                return;
            }
            if (_handlerId != 0)
            {
                return;
            }
            _handlerId = transform.gameObject.GetInstanceID();
            _scene = gameObject.scene.name;
            Debug.Log("[ConstantInstanceID] Initialize " +_handlerId);
        }
        
    }    
}
