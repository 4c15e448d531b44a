/*
 * Gives the UI a new list copied from the game manager's active quests on each call. Changing the
 * returned list leaves the manager's collection alone, though the quest objects inside are shared.
 */
using System.Collections.Generic;
using UnityEngine;
using Systems.QuestSystem.UI;
using Patterns.Portable.Singletons;
using UnityEngine.UI;

namespace Systems.QuestSystem.UI
{
	public sealed class ActiveQuestCollection : IQuestCollection
	{
		private QuestGameManager _gameManager;

        public ActiveQuestCollection(QuestGameManager gameManager)
        {
            _gameManager=gameManager;
        }

		public List<QuestUnit> GetCollection()
		{
			var quests = new List<QuestUnit>();
			foreach(var q in _gameManager.ActiveQuests)
				quests.Add(q);
			
			return quests;
		}
 	}
}
