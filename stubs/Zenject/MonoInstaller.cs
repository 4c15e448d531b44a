// Stand-in for Zenject's MonoInstaller / MonoInstaller<T>: a scene script whose InstallBindings fills its context's container.
using UnityEngine;

namespace Zenject
{
    public abstract class MonoInstaller : MonoBehaviour
    {
        DiContainer _container;

        protected DiContainer Container => _container;

        internal void SetContainer(DiContainer container) { _container = container; }

        public abstract void InstallBindings();
    }

    public abstract class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived>
    {
    }
}
