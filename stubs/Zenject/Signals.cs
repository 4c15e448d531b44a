// Stand-in for Zenject's older signal API: Signal<..., TDerived> with Fire, Listen and Unlisten, declared per container by DeclareSignal.
using System;
using System.Collections.Generic;

namespace Zenject
{
    /// <summary>
    /// In this stub, a listener added twice is kept once without complaint. Zenject's Signal.Listen
    /// instead rejects the duplicate with an assertion.
    /// </summary>
    public abstract class Signal<TParam1, TDerived> where TDerived : Signal<TParam1, TDerived>
    {
        readonly List<Action<TParam1>> _listeners = new List<Action<TParam1>>();

        public void Listen(Action<TParam1> listener) { if (!_listeners.Contains(listener)) _listeners.Add(listener); }
        public void Unlisten(Action<TParam1> listener) => _listeners.Remove(listener);

        public void Fire(TParam1 p1)
        {
            foreach (var listener in _listeners.ToArray()) listener(p1);
        }
    }

    public abstract class Signal<TParam1, TParam2, TDerived> where TDerived : Signal<TParam1, TParam2, TDerived>
    {
        readonly List<Action<TParam1, TParam2>> _listeners = new List<Action<TParam1, TParam2>>();

        public void Listen(Action<TParam1, TParam2> listener) { if (!_listeners.Contains(listener)) _listeners.Add(listener); }
        public void Unlisten(Action<TParam1, TParam2> listener) => _listeners.Remove(listener);

        public void Fire(TParam1 p1, TParam2 p2)
        {
            foreach (var listener in _listeners.ToArray()) listener(p1, p2);
        }
    }

    public abstract class Signal<TParam1, TParam2, TParam3, TDerived> where TDerived : Signal<TParam1, TParam2, TParam3, TDerived>
    {
        readonly List<Action<TParam1, TParam2, TParam3>> _listeners = new List<Action<TParam1, TParam2, TParam3>>();

        public void Listen(Action<TParam1, TParam2, TParam3> listener) { if (!_listeners.Contains(listener)) _listeners.Add(listener); }
        public void Unlisten(Action<TParam1, TParam2, TParam3> listener) => _listeners.Remove(listener);

        public void Fire(TParam1 p1, TParam2 p2, TParam3 p3)
        {
            foreach (var listener in _listeners.ToArray()) listener(p1, p2, p3);
        }
    }
}
