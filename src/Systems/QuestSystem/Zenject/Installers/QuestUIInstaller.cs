/*
 * Binds the pool behind QuestUIController.Pool to rows instantiated from the prototype prefab,
 * creating ten up front so the first list fills without new instantiations.
 */
using Systems.QuestSystem.UI;
using UnityEngine;
using Zenject;

namespace Systems.QuestSystem.Zenject.Installers
{
    public class QuestUIInstaller : MonoInstaller<QuestUIInstaller>
    {
        [SerializeField] private GameObject _questViewPrototype;

        public override void InstallBindings()
        {
            Container
                .BindMemoryPool<QuestUIView, QuestUIController.Pool>()
                .WithInitialSize(10)
                .FromComponentInNewPrefab(_questViewPrototype);
        }
    }
}
