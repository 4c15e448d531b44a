// Stand-in for Zenject's DiContainer: bindings, singletons, constructor and [Inject] member injection, List<T> of all matches, parent lookup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Zenject
{
    public class DiContainer
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        readonly List<Binding> _bindings = new List<Binding>();
        readonly Dictionary<(Type, BindKind), object> _singletons = new Dictionary<(Type, BindKind), object>();
        readonly HashSet<(Type, BindKind)> _constructing = new HashSet<(Type, BindKind)>();
        readonly List<IDisposable> _disposables = new List<IDisposable>();

        public DiContainer() { }
        public DiContainer(DiContainer parent) { ParentContainer = parent; }

        public DiContainer ParentContainer { get; }

        /// <summary>The scene of the context that owns this container: new GameObjects are placed there.</summary>
        internal Scene ContextScene { get; set; }

        // ---- binding ----
        public ConcreteBinder<TContract> Bind<TContract>()
        {
            var binding = new Binding(typeof(TContract));
            _bindings.Add(binding);
            return new ConcreteBinder<TContract>(binding);
        }

        /// <summary>Binds a scene component as its own type (what a ZenjectBinding in the scene asks its context for).</summary>
        internal void BindInstance(Component component) => _bindings.Add(new Binding(component.GetType()) { Kind = BindKind.Instance, Instance = component });

        /// <summary>A signal is one shared instance per container.</summary>
        public ConcreteBinder<TSignal> DeclareSignal<TSignal>() => Bind<TSignal>().AsSingle();

        public MemoryPoolBinder<TItem, TPool> BindMemoryPool<TItem, TPool>()
            where TItem : Component where TPool : MonoMemoryPool<TItem>, new()
        {
            var binding = new Binding(typeof(TPool)) { Kind = BindKind.Custom, Single = true };
            _bindings.Add(binding);
            return new MemoryPoolBinder<TItem, TPool>(this, binding);
        }

        // ---- resolving ----
        public T Resolve<T>() => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            if (type == typeof(DiContainer)) return this;
            for (var c = this; c != null; c = c.ParentContainer)
            {
                var matches = c._bindings.Where(b => b.Contract == type).ToList();
                if (matches.Count == 1) return c.GetInstance(matches[0]);
                if (matches.Count > 1) throw new InvalidOperationException($"Zenject: found {matches.Count} bindings for '{type}' where one was expected");
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var itemType = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                for (var c = this; c != null; c = c.ParentContainer)
                    foreach (var b in c._bindings.Where(b => b.Contract == itemType).ToList())
                        list.Add(c.GetInstance(b));
                return list;
            }
            throw new InvalidOperationException($"Zenject: unable to resolve '{type}': nothing is bound to it");
        }

        /// <summary>Creates the NonLazy bindings and every object bound as IDisposable (disposed with the context).</summary>
        public void ResolveRoots()
        {
            // Only IDisposable contracts and NonLazy bindings are built here. Zenject's scene
            // kernel also calls Initialize on IInitializable bindings and Tick on ITickable ones,
            // but this container calls neither.
            foreach (var b in _bindings.ToList())
            {
                if (b.Contract == typeof(IDisposable))
                {
                    if (GetInstance(b) is IDisposable d && !_disposables.Contains(d)) _disposables.Add(d);
                }
                else if (b.NonLazy) GetInstance(b);
            }
        }

        internal void DisposeAll()
        {
            for (int i = _disposables.Count - 1; i >= 0; i--) _disposables[i].Dispose();
            _disposables.Clear();
        }

        object GetInstance(Binding b)
        {
            if (b.Kind == BindKind.Instance) return b.Instance;
            var key = (b.Concrete, b.Kind);
            if (b.Single && _singletons.TryGetValue(key, out var existing)) return existing;
            if (b.Single && !_constructing.Add(key))
                throw new InvalidOperationException($"Zenject: circular dependency while constructing '{b.Concrete}'");
            try
            {
                Action<object> created = o => { if (b.Single) _singletons[key] = o; };
                switch (b.Kind)
                {
                    case BindKind.NewGameObject: return NewComponentOnNewGameObject(b, created);
                    case BindKind.Custom: { var o = b.Custom(); created(o); return o; }
                    default: return Create(b.Concrete, null, created);
                }
            }
            finally { _constructing.Remove(key); }
        }

        object NewComponentOnNewGameObject(Binding b, Action<object> created)
        {
            var go = new GameObject(b.Concrete.Name);
            go.SetActive(false);
            if (b.Parent != null) go.transform.SetParent(b.Parent, false);
            else PlaceInContextScene(go);
            var component = go.AddComponent(b.Concrete);
            created(component);
            Inject(component);
            go.SetActive(true);
            return component;
        }

        void PlaceInContextScene(GameObject go)
        {
            if (ContextScene.IsValid() && ContextScene.isLoaded && go.scene != ContextScene)
                SceneManager.MoveGameObjectToScene(go, ContextScene);
        }

        // ---- instantiating and injecting ----
        /// <summary>Builds T through its constructor; extra arguments fill parameters and members of their type first.</summary>
        public T Instantiate<T>(IEnumerable<object> extraArgs = null) => (T)Create(typeof(T), extraArgs, null);

        /// <summary>Adds T to the GameObject and injects it.</summary>
        public T InstantiateComponent<T>(GameObject gameObject) where T : Component
        {
            var component = gameObject.AddComponent<T>();
            Inject(component);
            return component;
        }

        /// <summary>Clones a prefab with its scripts injected before they wake, and returns its T.</summary>
        internal T InstantiatePrefabForComponent<T>(Object prefab, bool activate) where T : Component
        {
            var source = prefab as GameObject ?? (prefab as Component)?.gameObject;
            if (source == null) throw new InvalidOperationException($"Zenject: prefab for '{typeof(T)}' is missing");
            bool wasActive = source.activeSelf;
            source.SetActive(false);
            GameObject clone;
            try { clone = Object.Instantiate(source); }
            finally { source.SetActive(wasActive); }
            clone.name = source.name;
            PlaceInContextScene(clone);
            foreach (var mb in clone.GetComponentsInChildren<MonoBehaviour>(true)) Inject(mb);
            var result = clone.GetComponentInChildren<T>(true);
            if (activate) clone.SetActive(wasActive);
            return result;
        }

        public void Inject(object target) => Inject(target, null);

        public void Inject(object target, IEnumerable<object> extraArgs)
        {
            var extra = extraArgs?.ToList() ?? new List<object>();
            var info = InjectInfo.For(target.GetType());
            foreach (var field in info.Fields) field.SetValue(target, Take(field.FieldType, extra));
            foreach (var property in info.Properties) property.SetValue(target, Take(property.PropertyType, extra));
            foreach (var method in info.Methods) Invoke(() => method.Invoke(target, method.GetParameters().Select(p => Take(p.ParameterType, extra)).ToArray()));
        }

        object Create(Type type, IEnumerable<object> extraArgs, Action<object> created)
        {
            if (type.IsAbstract || type.IsInterface) throw new InvalidOperationException($"Zenject: cannot create abstract '{type}'");
            if (typeof(Component).IsAssignableFrom(type)) throw new InvalidOperationException($"Zenject: '{type}' is a component; bind it from a GameObject");
            var extra = extraArgs?.ToList() ?? new List<object>();
            var ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public);
            if (ctors.Length == 0) ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic);
            var ctor = ctors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), false)) ?? ctors.OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            object instance = ctor == null
                ? Activator.CreateInstance(type)
                : Invoke(() => ctor.Invoke(ctor.GetParameters().Select(p => Take(p.ParameterType, extra)).ToArray()));
            created?.Invoke(instance);
            Inject(instance, extra);
            return instance;
        }

        /// <summary>An extra argument of the wanted type is used (once) before the bindings are asked.</summary>
        object Take(Type type, List<object> extra)
        {
            int i = extra.FindIndex(type.IsInstanceOfType);
            if (i < 0) return Resolve(type);
            var value = extra[i];
            extra.RemoveAt(i);
            return value;
        }

        static object Invoke(Func<object> call)
        {
            try { return call(); }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>The [Inject] members of a type and its bases, base classes first.</summary>
        sealed class InjectInfo
        {
            static readonly Dictionary<Type, InjectInfo> _cache = new Dictionary<Type, InjectInfo>();
            public readonly List<FieldInfo> Fields = new List<FieldInfo>();
            public readonly List<PropertyInfo> Properties = new List<PropertyInfo>();
            public readonly List<MethodInfo> Methods = new List<MethodInfo>();

            public static InjectInfo For(Type type)
            {
                if (_cache.TryGetValue(type, out var info)) return info;
                info = new InjectInfo();
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
                foreach (var t in chain)
                {
                    info.Fields.AddRange(t.GetFields(Members).Where(f => f.IsDefined(typeof(InjectAttribute), false)));
                    info.Properties.AddRange(t.GetProperties(Members).Where(p => p.IsDefined(typeof(InjectAttribute), false) && p.CanWrite));
                    info.Methods.AddRange(t.GetMethods(Members).Where(m => m.IsDefined(typeof(InjectAttribute), false)));
                }
                return _cache[type] = info;
            }
        }
    }

    internal enum BindKind { New, Instance, NewGameObject, Custom }

    internal sealed class Binding
    {
        public Binding(Type contract) { Contract = contract; Concrete = contract; }
        public readonly Type Contract;
        public Type Concrete;
        public BindKind Kind = BindKind.New;
        public object Instance;
        public Func<object> Custom;
        public Transform Parent;
        public bool Single;
        public bool NonLazy;
    }

    /// <summary>The fluent part of Bind&lt;T&gt;(): where the object comes from, its scope, and when it is made.</summary>
    public class ConcreteBinder<TContract>
    {
        readonly Binding _binding;
        internal ConcreteBinder(Binding binding) { _binding = binding; }

        public ConcreteBinder<TContract> To<TConcrete>() where TConcrete : TContract { _binding.Concrete = typeof(TConcrete); return this; }
        public ConcreteBinder<TContract> FromInstance(TContract instance)
        {
            _binding.Kind = BindKind.Instance;
            _binding.Instance = instance;
            if (instance != null) _binding.Concrete = instance.GetType();
            return this;
        }
        public ConcreteBinder<TContract> FromNewComponentOnNewGameObject() { _binding.Kind = BindKind.NewGameObject; return this; }
        public ConcreteBinder<TContract> UnderTransform(Transform parent) { _binding.Parent = parent; return this; }
        public ConcreteBinder<TContract> AsSingle() { _binding.Single = true; return this; }
        public void NonLazy() { _binding.NonLazy = true; }
    }
}
