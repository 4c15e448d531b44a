/*
 * Collects quest-giver triggers whose keys contain "Stats" and fires the player signal with a
 * trigger's key when a player stat crosses the threshold written into that key. Each key splits on
 * '|' into a stat name, an integer percent threshold and a boolean direction. The single-stat
 * check methods each act on one stat name, while CheckStats handles several stats in one pass.
 * Every comparison goes through DoCheck, which scales the current value by 100 first. The trigger
 * table is filled on injection and again whenever the data controller raises OnConfigsLoaded while
 * this component is enabled.
 */
using Zenject;
using System;
using System.Collections.Generic;
using UnityEngine;
using Systems.QuestSystem.Configurations;
using Systems.QuestSystem.Data;
using Systems.QuestSystem.Helpers;
using Systems.QuestSystem.Zenject.Signals;
using Patterns.Portable.Singletons;

namespace Systems.QuestSystem
{
	public class QuestPlayerStatsChecker : MonoBehaviour
	{
		[Inject]
		private QuestDataController _dataController;
		[Inject]
		private PlayerSignal _playerSignal;

		/// <summary>
		/// Keyed by the full trigger string; a key that appears under several givers keeps the
		/// value of the last one read.
		/// </summary>
		private Dictionary<string, bool> _triggers = new Dictionary<string, bool>();
		private char[] _separator = new char[] { '|' };

		private void OnEnable()
		{
			_dataController.OnConfigsLoaded += TakeTriggerConfigs;
		}
		private void OnDisable()
		{
			_dataController.OnConfigsLoaded -= TakeTriggerConfigs;
		}

		/// <summary>
		/// Zenject calls this after injection, and it is also the OnConfigsLoaded handler; writing
		/// through the indexer means a rerun overwrites entries instead of duplicating them, though
		/// keys no longer in the configs stay.
		/// </summary>
		[Inject]
		private void TakeTriggerConfigs()
		{
			for (int i = 0; i < _dataController.QuestGivers.Count; i++)
			{
				QuestGiverConfig config = _dataController.QuestGivers[i];
				foreach (KeyValuePair<string, bool> trigger in config.Triggers)
				{
					// Contains matches "Stats" anywhere in the key and is case-sensitive, so only
					// keys spelled that way are tracked.
					if (trigger.Key.Contains("Stats"))
						_triggers[trigger.Key] = trigger.Value;
				}
			}
		}

		void CheckHealth(Patterns.RangedFloat.RangedFloatValue health, bool IsCritical)
		{
			if (_triggers == null)
				return;
			
			foreach (var t in _triggers)
			{
				// For example, "StatsHealth|30|false" splits into "StatsHealth", "30" and "false".
				// Every tracked key is split and its third part parsed before the switch, so each
				// key needs three parts and a "true"/"false" third part, including keys for other
				// stats.
				var spplitedKeys = t.Key.Split(_separator);
				var isMore = Convert.ToBoolean(spplitedKeys[2]);

				switch (spplitedKeys[0])
				{
				case "StatsHealth":
					// With threshold 30 and isMore false, this fires when health.Percents times
					// 100 is below 30; a Percents of 0.25 gives 25, so it fires.
					if (DoCheck(int.Parse(spplitedKeys[1]), isMore, health.Percents))
					{
						_playerSignal.Fire(t.Key, string.Empty);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Same flow as CheckHealth, but it only acts on keys whose first part is "StatsFood".
		/// </summary>
		void CheckHunger(Patterns.RangedFloat.RangedFloatValue hunger, bool IsCritical)
		{
			if (_triggers == null)
				return;

			foreach (var t in _triggers)
			{
				var spplitedKeys = t.Key.Split(_separator);
				var isMore = Convert.ToBoolean(spplitedKeys[2]);

				switch (spplitedKeys[0])
				{
				case "StatsFood":
					if (DoCheck(int.Parse(spplitedKeys[1]), isMore, hunger.Percents))
					{
						_playerSignal.Fire(t.Key, string.Empty);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Same flow as CheckHealth, but it only acts on keys whose first part is "StatsWater".
		/// </summary>
		void CheckThirst(Patterns.RangedFloat.RangedFloatValue thirst, bool IsCritical)
		{
			if (_triggers == null)
				return;

			foreach (var t in _triggers)
			{
				var spplitedKeys = t.Key.Split(_separator);
				var isMore = Convert.ToBoolean(spplitedKeys[2]);

				switch (spplitedKeys[0])
				{
				case "StatsWater":
					if (DoCheck(int.Parse(spplitedKeys[1]), isMore, thirst.Percents))
					{
						_playerSignal.Fire(t.Key, string.Empty);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Same flow as CheckHealth, but it only acts on keys whose first part is "StatsEnergy".
		/// </summary>
		void CheckEnergy(Patterns.RangedFloat.RangedFloatValue energy, bool IsCritical)
		{
			if (_triggers == null)
				return;

			foreach (var t in _triggers)
			{
				var spplitedKeys = t.Key.Split(_separator);
				var isMore = Convert.ToBoolean(spplitedKeys[2]);

				switch (spplitedKeys[0])
				{
				case "StatsEnergy":
					if (DoCheck(int.Parse(spplitedKeys[1]), isMore, energy.Percents))
					{
						_playerSignal.Fire(t.Key, string.Empty);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Takes raw floats rather than ranged values and checks health, "StatsEat" and water keys
		/// in one pass, with no energy case. The food case matches "StatsEat", not the "StatsFood"
		/// that CheckHunger matches.
		/// </summary>
		void CheckStats(float Energy, float Eat, float Health, float Water)
		{
			if (_triggers == null)
				return;

			foreach (var t in _triggers)
			{
				var spplitedKeys = t.Key.Split(_separator);
				var isMore = Convert.ToBoolean(spplitedKeys[2]);

				switch (spplitedKeys[0])
				{
				case "StatsHealth":
					if (DoCheck(int.Parse(spplitedKeys[1]), isMore, Health))
					{
						_playerSignal.Fire(t.Key, string.Empty);
					}
					break;
				case "StatsEat":
					if (DoCheck(int.Parse(spplitedKeys[1]), isMore, Eat))
					{
						_playerSignal.Fire(t.Key, string.Empty);
					}
					break;
				case "StatsWater":
					if (DoCheck(int.Parse(spplitedKeys[1]), isMore, Water))
					{
						_playerSignal.Fire(t.Key, string.Empty);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Both comparisons are strict, so a stat exactly at the threshold fires in neither
		/// direction: with threshold 50 and curStat 0.5, 50 &gt; 50 and 50 &lt; 50 are both false.
		/// </summary>
		private bool DoCheck(float statValue, bool compare, float curStat)
		{
			bool res;
			if (compare)
			{
				res = curStat * 100 > statValue;
			}
			else
			{
				res = curStat * 100 < statValue;
			}
			return res;
		}
	}
}
