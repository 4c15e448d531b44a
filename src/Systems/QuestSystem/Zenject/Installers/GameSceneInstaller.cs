/*
 * Sets up the game scene's event plumbing: one EventAggregator created at install time, the
 * signals that game systems fire, and, when the inspector flag is on, the save observer.
 */
using System;
using Systems.QuestSystem.Builders;
using Systems.QuestSystem.Events;
using Systems.QuestSystem.Observers;
using Systems.QuestSystem.Observers.SaveObs;
using Systems.QuestSystem.Zenject.Signals;
using Zenject;
using UnityEngine;

namespace Systems.QuestSystem.Zenject.Installers
{
    public class GameSceneInstaller : MonoInstaller<GameSceneInstaller>
    {
        [Header("Initialize Game Events")]
        [SerializeField] private bool _installSave;

        public override void InstallBindings()
        {
            // Event aggregator 
            Container.Bind<EventAggregator>().AsSingle().NonLazy();
            InstallEvents();
            
            if(_installSave)
            {
                InstallSaveObservers();
            }
        }

        private void InstallEvents()
        {
            // Each signal has to be declared before it can be fired or subscribed to in this
            // container.
            Container.DeclareSignal<CraftSignal>();
            Container.DeclareSignal<PlayerSignal>();
            Container.DeclareSignal<EventAggregatorSignal>();
            Container.DeclareSignal<InventorySignal>();
            Container.DeclareSignal<AttackSignal>();
        }

        private void InstallSaveObservers()
        {
            Container.Bind<EventAggregatorObserver>().AsSingle().NonLazy();
            // Binding it also as IDisposable lets the container dispose it when the context is
            // torn down.
            Container.Bind<IDisposable>().To<EventAggregatorObserver>().AsSingle().NonLazy();
        }
    }
}
