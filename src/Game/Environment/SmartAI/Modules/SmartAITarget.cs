/*
 * Chooses a target for a SmartAI. A coroutine started in Start rebuilds the enemy list every half
 * second from recent attackers plus, for single animals, leaders or members whose group has no
 * leader AI, every DamageReciever within reaction radius. The list is filtered and TargetObject
 * becomes the closest survivor, while other group members copy their leader AI's target. Damage
 * reports enter through AddEnemyByDamage, and attackers are forgotten 15 seconds after the last
 * hit.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Game.CombatSystem;
using SciptableObjects.SerializableList;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Patterns.Portable.Extensions;
using System.Linq;

namespace Game.Environment.SmartAI.Modules
{
	[RequireComponent(typeof(SmartAI))]
	public class SmartAITarget : LogicComponent<SmartAI>
	{
		[SerializeField]
		private List<DamageReciever> _enemies = new List<DamageReciever>();
		private readonly WaitForSeconds _enemiesFindWait = new WaitForSeconds(0.5f);
		public DestroyableObject TargetObject;
		public DamageRecieverList DamagableList;
		/// <summary>
		/// Aggression ordered by the owner of a tamed animal: above 0 is aggressive, 0 is default.
		/// </summary>
		public int Agression;
		private IEnumerator _findEnemyes;
		private IEnumerator _clearAttaingEnemies;
		
		[SerializeField]
		private List<DamageReciever> _damageEnemies = new List<DamageReciever>();
		private WaitForSeconds _clearWait = new WaitForSeconds(15);



		private void Start()
		{
			StartFinding();
		}

		[ContextMenu("StartFinding")]
		public void StartFinding()
		{
			// Stops a running search loop first, so only one runs at a time.
			if(_findEnemyes != null)
			{
				StopCoroutine(_findEnemyes);
			}
			_findEnemyes = FindEnemyes();
			StartCoroutine(_findEnemyes);
		}

		public void SetActive(bool state)
		{
			_enemies.Clear();
			_damageEnemies.Clear();
			TargetObject = null;
		}

		private IEnumerator FindEnemyes()
		{
			while (true)
			{
				yield return _enemiesFindWait;
				_enemies.Clear();
				// Attackers are always candidates, even outside the reaction radius; the filter
				// below still applies to them.
				_enemies.AddRange(_damageEnemies);
				if (Entity != null)
				{
					if (!Entity.GroupPart || Entity.GroupPart.IsSingleOrLeader || !Entity.GroupPart.Group.LeaderAI)
					{
						if (DamagableList)
						{
							_enemies.AddRange(DamagableList.GetEnvironment(Entity.transform, Entity.BehavourBalance.ReactionRadius));
							EnemyesClearing(_enemies);
							TargetObject = Entity.transform.position.Closest(_enemies.Select(x => x.Entity as DestroyableObject).
																Where(x => x != null).ToArray());
						}
					}
					else
					{
						if (Entity.GroupPart.Group.LeaderAI != null)
						{
							TargetObject = Entity.GroupPart.Group.LeaderAI.Target.TargetObject;
						}
					}
				}
			}
		}

		public void EnemyesClearing(List<DamageReciever> enemyesDirty)
		{
			if (enemyesDirty.Count == 0)
			{
				return;
			}
			// i advances only when an entry is kept, since RemoveAt shifts the next one into slot
			// i. Dropped are inactive receivers, this object, its own group members and leader,
			// and anything whose food chain is -1 or equal to this entity's.
			for (int i = 0; i < enemyesDirty.Count;)
			{
				if (!enemyesDirty[i].IsActive)
				{
					enemyesDirty.RemoveAt(i);
					continue;
				}
				if (enemyesDirty[i].transform == transform)
				{
					enemyesDirty.RemoveAt(i);
					continue;
				}

				if (Entity.GroupPart != null && Entity.GroupPart.Group)
				{
					if (Entity.GroupPart.Group.HasMember(enemyesDirty[i].Entity as SmartAI))
					{
						enemyesDirty.RemoveAt(i);
						continue;
					}
					if (Entity.GroupPart.Group.Leader == enemyesDirty[i].transform)
					{
						enemyesDirty.RemoveAt(i);
						continue;
					}
				}

				DestroyableObject go = enemyesDirty[i].Entity as DestroyableObject;
				if (go)
				{
					if (go.Balance.FoodChain == -1 || go.Balance.FoodChain == Entity.Balance.FoodChain)
					{
						enemyesDirty.RemoveAt(i);
						continue;
					}
				}

				i++;
			}
		}

		public void AddDamageEnemy(DamageReciever eo)
		{
			if (!_damageEnemies.Contains(eo))
			{
				// The entity's own group leader is never recorded as an attacker.
				if (Entity.GroupPart == null || !Entity.GroupPart.CompareLeader(eo.transform))
				{
					_damageEnemies.Add(eo);
					_enemies.Add(eo);
				}
			}
			// Every hit, duplicate or not, restarts the 15-second timer after which all recorded
			// attackers are cleared together.
			if (_clearAttaingEnemies != null)
			{
				StopCoroutine(_clearAttaingEnemies);
			}
			_clearAttaingEnemies = ClearAttaingEnemies();
			StartCoroutine(_clearAttaingEnemies);
		}

		public void AddEnemyByDamage(DamageReciever eo)
		{
			if (eo == null) return;
			if (eo == this) return;
			if (!gameObject.activeInHierarchy) return;


			SmartAIGroupPart.SmartAiState state = SmartAIGroupPart.SmartAiState.Single;

			if (Entity.GroupPart != null)
			{
				state = Entity.GroupPart.GroupState;
			}

			switch (state)
			{
				// A member whose leader AI is another entity forwards the attacker to it, so the
				// leader's target is what members copy; without one it records the attacker
				// itself.
				case SmartAIGroupPart.SmartAiState.GroupPart:
					if (Entity.GroupPart.Group.LeaderAI && Entity.GroupPart.Group.LeaderAI != Entity)
					{
						Entity.GroupPart.Group.LeaderAI.Target.AddEnemyByDamage(eo);
					}
					else
					{
						AddDamageEnemy(eo);
					}
					break;
				case SmartAIGroupPart.SmartAiState.Single:
				case SmartAIGroupPart.SmartAiState.GroupLeader:
					AddDamageEnemy(eo);
					break;
				case SmartAIGroupPart.SmartAiState.Undefined:
				default:
					Debug.LogWarning("Entity.State Warning");
					break;
			}

		}

		private IEnumerator ClearAttaingEnemies()
		{
			yield return _clearWait;
			_damageEnemies.Clear();
		}
	}
}
