// Stand-in for Zenject's SceneContext: on Awake runs its installers into a new container and injects the MonoBehaviours of its scene.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public class SceneContext : MonoBehaviour
    {
        static readonly List<SceneContext> _live = new List<SceneContext>();

        public List<MonoInstaller> Installers = new List<MonoInstaller>();
        /// <summary>Names this context answers to; a context loaded later lists one in ParentContractNames to see its bindings.</summary>
        public List<string> ContractNames = new List<string>();
        public List<string> ParentContractNames = new List<string>();

        public DiContainer Container { get; private set; }

        private void Awake()
        {
            _live.RemoveAll(c => !c);
            var parent = _live.LastOrDefault(c => c.ContractNames.Intersect(ParentContractNames).Any());
            Container = new DiContainer(parent?.Container) { ContextScene = gameObject.scene };
            _live.Add(this);

            foreach (var binding in gameObject.scene.GetRootGameObjects().SelectMany(root => root.GetComponentsInChildren<ZenjectBinding>(true)))
                foreach (var component in binding.Components.Where(c => c)) Container.BindInstance(component);

            foreach (var installer in Installers.Where(i => i))
            {
                installer.SetContainer(Container);
                installer.InstallBindings();
            }

            var sceneScripts = gameObject.scene.GetRootGameObjects()
                .SelectMany(root => root.GetComponentsInChildren<MonoBehaviour>(true))
                .Where(mb => mb != this && !(mb is MonoInstaller))
                .ToList();
            foreach (var script in sceneScripts) Container.Inject(script);

            Container.ResolveRoots();
        }

        private void OnDestroy()
        {
            _live.Remove(this);
            Container?.DisposeAll();
        }
    }
}
