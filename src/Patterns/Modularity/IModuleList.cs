using System;
using System.Collections.Generic;

namespace Patterns.Modularity
{
    /// <summary>
    /// A list of modules that modules join and leave.
    /// </summary>
    public interface IModuleList<T>
    {
        List<T> Modules { get; }

        void Initialize(params T[] states);

        void Register(T state);

        void Unregister(T state);
    }

    /// <summary>
    /// A module list that can find its modules by type and create missing ones.
    /// </summary>
    public interface IManagableList<T> : IModuleList<T>
    {
        TTarget Create<TTarget>() where TTarget : T, new();

        void Destroy<TTarget>() where TTarget : T, new();

        TTarget FirstOrDefault<TTarget>(Func<T, bool> predicate = null) where TTarget : T;

        TTarget FirstOrCreate<TTarget>(Func<T, bool> predicate = null) where TTarget : T, new();
    }
}
