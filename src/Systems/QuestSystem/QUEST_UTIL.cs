/*
 * Editor context-menu helpers for exercising the quest system by hand. Two commands build sample
 * quest and quest-giver configurations and log them as indented JSON, and one loads a test scene
 * additively. Two fire player signals, one fires an event through the aggregator signal, and one
 * applies rewards to every active quest in the Complete state. The signals and QuestGameManager
 * come from Zenject field injection, so the commands that use them work only after this component
 * has been injected.
 */
using Systems.QuestSystem.Configurations;
using Systems.QuestSystem.Rewards;
using Systems.QuestSystem.Zenject.Signals;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Systems.QuestSystem
{
	public class QUEST_UTIL : MonoBehaviour
	{
		[Inject] private EventAggregatorSignal _signal;
		[Inject] private PlayerSignal _playerSignal;

		[Inject] private QuestGameManager _qGameManager;

		[ContextMenu("load scene add")]
		private void LoadSc()
		{
			// Additive mode keeps the current scene loaded alongside the test scene.
			SceneManager.LoadScene("questTest", LoadSceneMode.Additive);
		}

		[ContextMenu("Generate quest config")]
		public void GenerateQuestConfig()
		{
			var q = new QuestConfig();

			var c1 = new CoinsReward(10);
			var c2 = new ExpReward(10);

			var cond = new QuestCondition();
			q.IsRepeatable = false;
			q.Rewards = new System.Collections.Generic.List<RewardItem>();
			q.Rewards.Add(c1);
			q.Rewards.Add(c2);

			// The count is stored as a string because condition data is a string-to-string map.
			cond.AdditionalData = new System.Collections.Generic.Dictionary<string, string>()
			{
				{"Count", 3.ToString()}
			};
			cond.ObjectIDs = new System.Collections.Generic.List<int> {13};
			cond.QuestAction = ActionType.Eat;
			q.Conditions = new System.Collections.Generic.List<QuestCondition>();
			q.Conditions.Add(cond);

			// StringEnumConverter writes enums such as QuestAction by name instead of number, and
			// TypeNameHandling.None leaves type metadata out, so the logged reward entries carry
			// no type names.
			Debug.Log(Newtonsoft.Json.JsonConvert.SerializeObject(
				new System.Collections.Generic.List<QuestConfig> {q},
				Newtonsoft.Json.Formatting.Indented,
				new Newtonsoft.Json.JsonSerializerSettings
				{
					TypeNameHandling = Newtonsoft.Json.TypeNameHandling.None,
					Converters = new System.Collections.Generic.List<Newtonsoft.Json.JsonConverter>()
					{
						new Newtonsoft.Json.Converters.StringEnumConverter()
					}
				}));
		}

		[ContextMenu("Generate quest givers config")]
		public void GenerateQuestGivers()
		{
			var list = new System.Collections.Generic.List<QuestGiverConfig>();
			var qg = new QuestGiverConfig()
			{
				QuestID = 0,
				Triggers = new System.Collections.Generic.Dictionary<string, bool>()
				{
					{"newTrigger", true}
				}
			};
			list.Add(qg);

			Debug.Log(Newtonsoft.Json.JsonConvert.SerializeObject(list,
				Newtonsoft.Json.Formatting.Indented,
				new Newtonsoft.Json.JsonSerializerSettings
				{
					TypeNameHandling = Newtonsoft.Json.TypeNameHandling.None,
					Converters = new System.Collections.Generic.List<Newtonsoft.Json.JsonConverter>()
					{
						new Newtonsoft.Json.Converters.StringEnumConverter()
					}
				}));
		}

		[ContextMenu("push test event")]
		private void PushGetLevelEvent()
		{
			// Event names are plain strings passed through EventAggregatorSignal.
			_signal.Fire("GetLevel3");
		}

		[ContextMenu("Push eat id:9 item event")]
		private void PushEatEvent()
		{
			// Player signal values travel as strings; observers parse them back to numbers where
			// they need IDs.
			_playerSignal.Fire("Eat", 9.ToString());
		}

		[ContextMenu("Push place id:34 item event")]
		private void PushPlaceEvent()
		{
			_playerSignal.Fire("PlaceItem", "Bed");
		}

		[ContextMenu("apply rewards")]
		private void ApplyRewards()
		{
			// Only Complete quests are passed on, and ApplyReward itself also refuses any other
			// state.
			foreach (var q in _qGameManager.ActiveQuests)
			{
				if (q.State == QuestState.Complete)
					_qGameManager.ApplyReward(q);
			}
		}
	}
}
