/*
 * Wires the quest system into the container: a data controller under this installer, the config
 * resource paths, the DummyDataService implementation of IDataService, the quest builder and
 * reward parser, optional save observers, and single QuestTracker and QuestGameManager components
 * on their own GameObjects. NonLazy bindings are created as soon as the container is built, not on
 * first request. Installing ends by loading the quest panel scene additively, so the current scene
 * stays loaded beside it.
 */
using System;
using Systems.QuestSystem.Builders;
using Systems.QuestSystem.Configurations;
using Systems.QuestSystem.Data;
using Systems.QuestSystem.Observers;
using Systems.QuestSystem.Observers.SaveObs;
using Systems.QuestSystem.Parsers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Systems.QuestSystem.Zenject.Installers
{
    public class QuestInstaller : MonoInstaller<QuestInstaller>
    {
        /// <summary>
        /// Scene name used for the additive load; it must match a scene in the build settings.
        /// </summary>
        private const string UI_SCENE_NAME = "QuestPanel";
        
        [SerializeField] private string _resourcePath = "Quests/TempConfig";
        [SerializeField] private string _giversPath = "Quests/QuestGivers";
        
        [SerializeField] private bool _loadUIScene = true;
        [SerializeField] private bool _installSaves = true;

        public override void InstallBindings()
        {
            InstallDataService();
            InstallBuilders();

            if(_installSaves)
            {
                InstallSaveObservers();
            }

            Container.Bind<QuestTracker>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<QuestGameManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            
            Container.Bind<ObserverFactory>().AsSingle().NonLazy();

            if(_loadUIScene)
            {
                // The load completes on a later frame, so the panel scene is not yet present when
                // InstallBindings returns.
                SceneManager.LoadScene(UI_SCENE_NAME, LoadSceneMode.Additive);
            }
        }

        private void InstallDataService()
        {
            Container.Bind<QuestDataController>().FromNewComponentOnNewGameObject().UnderTransform(transform).AsSingle()
                .NonLazy();

            Container.Bind<string>().FromInstance(_resourcePath).AsSingle();
            Container.Bind<string>().FromInstance(_giversPath);

            Container.Bind<IDataService>().To<DummyDataService>().AsSingle().NonLazy();
        }

        private void InstallBuilders()
        {
            Container.Bind<QuestBuilder>().AsSingle();
            Container.Bind<RewardParser>().AsSingle();
        }

        private void InstallSaveObservers()
        {
            Container.Bind<QuestObserver>().AsSingle().NonLazy();
            Container.Bind<IDisposable>().To<QuestObserver>().AsSingle().NonLazy();
        }
    }
}
