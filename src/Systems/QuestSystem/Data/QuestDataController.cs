/*
 * Unity component that receives the data service through Zenject injection and loads both
 * configuration lists into its public fields at once. It raises OnConfigsLoaded from the service's
 * completion callback.
 */
using System;
using System.Collections.ObjectModel;
using UnityEngine;
using Zenject;

namespace Systems.QuestSystem.Data
{
    public class QuestDataController : MonoBehaviour
    {
        public ReadOnlyCollection<Configurations.QuestConfig> Configuration;
        public ReadOnlyCollection<Configurations.QuestGiverConfig> QuestGivers;

        public event Action OnConfigsLoaded;

        private IDataService _dataService;

        [Inject]
        void Construct(IDataService service)
        {
            _dataService = service;
            // With a synchronous service the event fires before Construct returns, so handlers
            // attached later miss it.
            Load();
        }

        public void Load()
        {
            if (_dataService != null)
            {
                _dataService.Load(ref Configuration, ref QuestGivers,RaiseOnConfigsLoaded);
            }
        }

        private void RaiseOnConfigsLoaded()
        {
            OnConfigsLoaded?.Invoke();
        }

    }
}
