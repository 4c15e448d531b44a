/*
 * Loads quest and quest-giver lists synchronously from two JSON text assets under Resources. Each
 * list is wrapped in a read-only collection and written back through the caller's ref arguments,
 * and then the completion callback is invoked.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using UnityEngine;

namespace Systems.QuestSystem.Data
{
    public class DummyDataService : IDataService
    {
        private string _resPath = string.Empty;
        private string _questGiversPath = string.Empty;

        /// <summary>
        /// Only the first two entries are read: index 0 is the quests asset path and index 1 the
        /// quest-givers asset path. A shorter list throws.
        /// </summary>
        public DummyDataService(List<string> resourcesPath)
        {
            _resPath = resourcesPath[0];
            _questGiversPath = resourcesPath[1];
        }

        public void Load(ref ReadOnlyCollection<Configurations.QuestConfig> configurationList, ref ReadOnlyCollection<Configurations.QuestGiverConfig> questGivers, System.Action completeCallback)
        {
            // Quests
            TextAsset data = Resources.Load<TextAsset>(_resPath);
            List<Configurations.QuestConfig> configList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Configurations.QuestConfig>>(data.text);
            configurationList = new ReadOnlyCollection<Configurations.QuestConfig>(configList);


            // Quest Givers
            data = Resources.Load<TextAsset>(_questGiversPath);
            List<Configurations.QuestGiverConfig> giverConfigs = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Configurations.QuestGiverConfig>>(data.text);
            questGivers = new ReadOnlyCollection<Configurations.QuestGiverConfig>(giverConfigs);

            // Runs only after both ref arguments are assigned, so the callback can read either
            // list.
            completeCallback?.Invoke();
        }
    }
}
