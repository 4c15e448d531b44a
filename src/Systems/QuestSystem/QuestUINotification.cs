/*
 * Shows a localized timed tip and lights a marker image whenever QuestGameManager reports a quest
 * completed, added or updated. The message is chosen from the quest's current state, not from
 * which event fired. A state outside the three listed shows no tip but still lights the marker.
 * HideBtn turns the marker off again.
 */
using UnityEngine;
using Game.Tips;
using UnityEngine.UI;
using Systems.QuestSystem.Configurations;
using Patterns.Portable.Singletons;
using Plugins.SmartLocalization;

namespace Systems.QuestSystem
{
	//
	// Простейшая реализация нотификации,отображает квестовый маркер в UI,
	// и выводит информацию в виде тайминг-тултипа
	//
	public class QuestUINotification : MonoBehaviour
	{
		[SerializeField]
		private Image _newInfoImage;

		private void OnEnable()
		{
			QuestGameManager.OnQuestComplete += UpdateQuestInfo;
			QuestGameManager.OnQuestAdded += UpdateQuestInfo;
			QuestGameManager.OnQuestUpdate += UpdateQuestInfo;
		}

		private void OnDisable()
		{
			QuestGameManager.OnQuestComplete -= UpdateQuestInfo;
			// OnQuestAdded is subscribed in OnEnable and removed here along with the others.
			QuestGameManager.OnQuestAdded -= UpdateQuestInfo;
			QuestGameManager.OnQuestUpdate -= UpdateQuestInfo;
		}

		private void UpdateQuestInfo(QuestUnit quest)
		{
			// Each tip is passed the same 3f duration argument.
			switch (quest.State)
			{
				case QuestState.Complete:
					TipsManager.Instance.AddTip(LocalizationManager.GetQuestNotification("Complete"), 3f);
					break;
				case QuestState.New:
					TipsManager.Instance.AddTip(LocalizationManager.GetQuestNotification("New"), 3f);
					break;
				case QuestState.InProgress:
					TipsManager.Instance.AddTip(LocalizationManager.GetQuestNotification("Update"), 3f);
					break;
			}

			// The marker is optional here, so an unassigned image only skips this step.
			if (_newInfoImage != null)
				_newInfoImage.enabled = true;
		}

		/// <summary>
		/// Clears the marker until the next quest event lights it again.
		/// </summary>
		public void HideBtn()
		{
			_newInfoImage.enabled = false;
		}
	}
}
