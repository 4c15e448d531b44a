/*
 * Opens the quest window from a button by finding a QuestUIProxy in the scene on first use and
 * caching it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Systems.QuestSystem.UI
{
    public class QuestButton : MonoBehaviour
    {
       private  QuestUIProxy _controller;

        private QuestUIProxy GetQuestUIController()
		{
		  // The search runs again while nothing has been found, and also after the cached proxy is
		  // destroyed, because Unity's == null treats destroyed objects as null.
		  if(_controller==null)
        {
            _controller = FindObjectOfType<QuestUIProxy>();
        }
        return _controller;
		}

        public void BtnShowUI()
        {
            var quest = GetQuestUIController();
            if(quest!=null)
			quest.SetWindowState(true);
        }

    }
}
