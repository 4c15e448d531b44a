/*
 * Finds the component of type T on a collider or its parents and remembers the answer per collider
 * instance id. Repeated lookups for the same collider therefore skip GetComponent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HelperSystem.Data
{
    public class HelperDetectionData<T> 
        where T : Component
    {
        List<int> _ignored;
        Dictionary<int, T> _cachedResources;

        T _tempRes;

        public HelperDetectionData()
        {
            _ignored = new List<int>();
            _cachedResources = new Dictionary<int, T>();
        }

        public T GetResource(Collider col)
        {
            // A collider already known to have no T returns null without another search.
            if (_ignored.Contains(col.GetInstanceID()))
            {
                return null;
            }

            if (false == _cachedResources.TryGetValue(col.GetInstanceID(), out _tempRes))
            {
                // Unity's null check is used here, so a destroyed or missing component on the
                // collider falls through to the parent lookup.
                _tempRes = col.GetComponent<T>();
                if (_tempRes == null) _tempRes = col.GetComponentInParent<T>();
                if (_tempRes == null)
                {
                    _ignored.Add(col.GetInstanceID());
                    return null;
                }

                // Only hits are cached here; misses go to _ignored, so each collider is searched
                // at most once per instance.
                _cachedResources.Add(col.GetInstanceID(), _tempRes);
            }
            return _tempRes;
        }
    }
}
