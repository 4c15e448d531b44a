using System;
using System.Collections.Generic;
using System.Globalization;
using Systems.QuestSystem.Configurations;
using Systems.QuestSystem.Rewards;

namespace Systems.QuestSystem
{
	/// <summary>
	/// Runtime quest built from a QuestConfig. Observers write progress into the conditions'
	/// AdditionalData and call UpdateProgress; a condition counts as complete once it holds
	/// "c_complete" = "1".
	/// </summary>
	public class QuestUnit : QuestConfig
	{
		private const string COMPLETE_KEY = "c_complete";
		private const string PERCENT_KEY = "progress_percent";
		private const string TITLE_KEY = "TITLE";
		private const string PHRASE_KEY = "PHRASE";

		/// <summary>
		/// Raised when the quest's progress or state changes (views redraw on it).
		/// </summary>
		public event Action OnValuesUpdate;

		/// <summary>
		/// Raised with this quest when an observer reports progress (the manager checks completion on it).
		/// </summary>
		public event Action<QuestUnit> OnValuesUpdateUnit;

		public QuestState State { get; private set; }

		public QuestUnit()
		{
			State = QuestState.New;
			Conditions = new List<QuestCondition>();
		}

		public void SetState(QuestState state)
		{
			State = state;
			OnValuesUpdate?.Invoke();
		}

		public bool IsComplete(QuestCondition condition)
		{
			string value;
			return condition != null && condition.AdditionalData != null &&
			       condition.AdditionalData.TryGetValue(COMPLETE_KEY, out value) && value == "1";
		}

		/// <summary>
		/// Called by observers after they wrote new progress. A new quest becomes InProgress.
		/// </summary>
		public void UpdateProgress()
		{
			if (State == QuestState.New)
			{
				State = QuestState.InProgress;
			}

			OnValuesUpdate?.Invoke();
			OnValuesUpdateUnit?.Invoke(this);
		}

		/// <summary>
		/// Mean of the conditions' progress fractions, 0..1; a completed quest is at 1.
		/// </summary>
		public float GetProgress()
		{
			if (State == QuestState.Complete || State == QuestState.RewardApplied)
			{
				return 1f;
			}

			if (Conditions == null || Conditions.Count == 0)
			{
				return 0f;
			}

			float sum = 0f;
			foreach (var condition in Conditions)
			{
				if (IsComplete(condition))
				{
					sum += 1f;
					continue;
				}

				string value;
				float percent;
				if (condition != null && condition.AdditionalData != null &&
				    condition.AdditionalData.TryGetValue(PERCENT_KEY, out value) &&
				    (float.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out percent) ||
				     float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out percent)))
				{
					sum += Math.Max(0f, Math.Min(1f, percent));
				}
			}

			return sum / Conditions.Count;
		}

		/// <summary>
		/// Localization key of the quest's name.
		/// </summary>
		public string GetTitle()
		{
			return GetLocalizationKey(TITLE_KEY);
		}

		/// <summary>
		/// Localization key of the quest's description.
		/// </summary>
		public string GetPhrase()
		{
			return GetLocalizationKey(PHRASE_KEY);
		}

		private string GetLocalizationKey(string key)
		{
			string value;
			if (LocalizationKeys != null && LocalizationKeys.TryGetValue(key, out value))
			{
				return value;
			}
			return string.Empty;
		}
	}
}
