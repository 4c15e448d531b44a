// Stand-in for Zenject's MonoMemoryPool<T> and BindMemoryPool: reuses components, inactive while in the pool.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    /// <summary>
    /// Unlike Zenject's MonoMemoryPool, this stub has no virtual OnCreated, OnSpawned or
    /// OnDespawned hooks for a subclass to override. Spawning only activates the item, and
    /// despawning only deactivates it and moves it back under the parent it had when created.
    /// </summary>
    public class MonoMemoryPool<TValue> where TValue : Component
    {
        readonly Stack<TValue> _inactive = new Stack<TValue>();
        readonly Dictionary<TValue, Transform> _originalParents = new Dictionary<TValue, Transform>();
        internal Func<TValue> Factory;

        public TValue Spawn()
        {
            var item = _inactive.Count > 0 ? _inactive.Pop() : Create();
            item.gameObject.SetActive(true);
            return item;
        }

        public void Despawn(TValue item)
        {
            if (_inactive.Contains(item)) throw new InvalidOperationException($"Zenject: '{item.name}' was despawned twice");
            item.gameObject.SetActive(false);
            if (_originalParents.TryGetValue(item, out var parent) && item.transform.parent != parent)
                item.transform.SetParent(parent, false);
            _inactive.Push(item);
        }

        internal void Prewarm(int count)
        {
            for (int i = 0; i < count; i++) _inactive.Push(Create());
        }

        TValue Create()
        {
            var item = Factory();
            item.gameObject.SetActive(false);
            _originalParents[item] = item.transform.parent;
            return item;
        }
    }

    public class MemoryPoolBinder<TItem, TPool> where TItem : Component where TPool : MonoMemoryPool<TItem>, new()
    {
        readonly DiContainer _container;
        int _initialSize;
        Object _prefab;

        internal MemoryPoolBinder(DiContainer container, Binding binding)
        {
            _container = container;
            binding.Custom = () =>
            {
                var pool = new TPool();
                pool.Factory = () => _container.InstantiatePrefabForComponent<TItem>(_prefab, false);
                _container.Inject(pool);
                pool.Prewarm(_initialSize);
                return pool;
            };
        }

        public MemoryPoolBinder<TItem, TPool> WithInitialSize(int size) { _initialSize = size; return this; }
        public MemoryPoolBinder<TItem, TPool> FromComponentInNewPrefab(Object prefab) { _prefab = prefab; return this; }
    }
}
