/*
 * Slot module that keeps a list of child slots spawned from SmartPool under _root. Spawn takes a
 * slot from the pool, sets its parent, resets its scale and local position, then records it.
 * Despawn returns one slot to the pool and drops it from the list, and Clear clears and despawns
 * every recorded slot. The indexer and GetSlot both read this same list.
 */
using System.Collections.Generic;
using System.Linq;
using Patterns.Portable.Singletons;
using Systems.Pool;
using UnityEngine;

namespace  Patterns.Portable.UI.UISlot.Modules
{
    public class SpawnerUIModule : UIModule
    {
        public Transform _root;
        public SimpleUISlot _prefab;
        
        public List<SimpleUISlot> _spawned = new List<SimpleUISlot>();

        public SimpleUISlot this[int index]
        {
            get
            {
                // An out-of-range read returns null instead of throwing.
                if (index < 0 || index >= _spawned.Count)
                {
                    return null;
                }

                return _spawned[index];
            }
            set
            {
                // The setter does no range check, so an out-of-range index throws from List.
                _spawned[index] = value;
            }

        }

        public SimpleUISlot Spawn(SimpleUISlot prefab = null)
        {
            if (prefab == null)
            {
                prefab = _prefab;
            }
            
            var slot = SmartPool.Instance.Spawn(prefab);
            slot.transform.SetParent(_root);
            // SetParent keeps the world position by default. Resetting scale and local position
            // places the slot at the root's origin at unit scale.
            slot.transform.localScale = Vector3.one;
            slot.transform.localPosition = Vector3.zero;
            _spawned.Add(slot);
            return slot;
        }

       

        public void Despawn(SimpleUISlot slot)
        {
            SmartPool.Instance.Despawn(slot.gameObject);
            _spawned.Remove(slot);
        }


        public SimpleUISlot GetSlot(System.Func<SimpleUISlot,bool> predicate)
        {
            return _spawned.FirstOrDefault(predicate);
        }
        
        
        public override void Initialize()
        {
            
        }

        public override void Clear()
        {
            for (var index = 0; index < _spawned.Count; index++)
            {
                _spawned[index].Clear();
                SmartPool.Instance.Despawn(_spawned[index].gameObject);
                // Entries are nulled during the loop instead of removed, so the indices stay
                // valid. RemoveAll then empties the list.
                _spawned[index] = null;
            }
            
            _spawned.RemoveAll(x => x == null);
            
        }
    }
}
