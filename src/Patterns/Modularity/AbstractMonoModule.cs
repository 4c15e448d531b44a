using System;
using Game.Environment;
using UnityEngine;




namespace Patterns.Modularity {
    /// <summary>
    /// This class is replacement for most commonly used entity module behaviours.
    /// </summary>
    [Serializable]
    public abstract class AbstractMonoModule<TParent> : SerializableMonoModule where TParent : MonoBehaviour
    {
        /// <summary>
        /// Hides the base Entity with a typed one. The one-time lookup shares _tryFind, so a failed
        /// lookup is not retried.
        /// </summary>
        public TParent Entity
        {
            get
            {
                if (_entity == null && !_tryFind) {
                    _entity = GetComponent<TParent>();
                    _tryFind = true;
                }
                return _entity as TParent;
            }
        }
    }
}
