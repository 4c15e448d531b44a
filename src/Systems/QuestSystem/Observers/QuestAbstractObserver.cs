/*
 * Base MonoBehaviour for observers that each track one condition of one quest, keeping all
 * progress as string pairs in that condition's AdditionalData dictionary. SetObservableQuest
 * stores the quest and condition and must run first, because every helper reads them. Subclasses
 * implement UpdateQuestState and record progress text, a progress fraction and flags through the
 * Write helpers.
 */
using UnityEngine;
using Systems.QuestSystem.Configurations;

namespace Systems.QuestSystem.Observers
{
	public abstract class QuestAbstractObserver : MonoBehaviour
	{
		protected QuestUnit _observableQuest;
		protected QuestCondition _observableCondition;

		public virtual void SetObservableQuest(QuestUnit quest, QuestCondition condition)
		{
			_observableQuest = quest;
			_observableCondition = condition;
		}

		protected virtual void SetInitialProgress()
		{
			WriteProgress(string.Format("{0}/{1}", 0, 1));
			WriteProgressPercent(0f);
		}

		/// <summary>
		/// Unlike a plain lookup, a missing key is inserted with the default value, so later reads
		/// see the same entry.
		/// </summary>
		protected string GetAdditionalValue(string key, string defaultValue)
		{
			var value = defaultValue;
			if (_observableCondition.AdditionalData.TryGetValue(key, out value))
			{
				return value;
			}

			value = defaultValue;
			_observableCondition.AdditionalData.Add(key, value);
			return value;
		}

		protected void WriteProgressPercent(float percentValue)
		{
			WritePair("progress_percent", percentValue.ToString());
		}

		protected void WriteProgress(string progress)
		{
			WritePair("progress", progress);
		}

		/// <summary>
		/// Inserts or overwrites, so writing the same key repeatedly never fails on a duplicate.
		/// </summary>
		protected void WritePair(string key, string value)
		{
			if (_observableCondition.AdditionalData.ContainsKey(key))
				_observableCondition.AdditionalData[key] = value;
			else
				_observableCondition.AdditionalData.Add(key, value);
		}

		protected bool IsQuestCompleted()
		{
			// Both Complete and RewardApplied count as done; the non-short-circuit | evaluates
			// both comparisons.
			return _observableQuest.State == QuestState.Complete | _observableQuest.State == QuestState.RewardApplied;
		}

		protected bool IsConditionCompleted()
		{
			return _observableQuest.IsComplete(_observableCondition);
		}

		protected abstract void UpdateQuestState();
	}
}
