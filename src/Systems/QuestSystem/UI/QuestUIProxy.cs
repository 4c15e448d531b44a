/*
 * Turns the quest window root object on or off from one boolean.
 */
using UnityEngine;
using Zenject;

namespace Systems.QuestSystem.UI
{
	public class QuestUIProxy : MonoBehaviour
	{
		[SerializeField] private GameObject _questRoot;
		
		public void SetWindowState(bool isActive)
		{
			_questRoot.SetActive(isActive);
		}
	}
}
