/*
 * Runs a pack-opening reel. Initialize fills a pooled row of reward slots from a pack. StartOpen
 * runs the Slide coroutine, which scrolls the row, picks a weighted random reward and then eases
 * the matching slot toward targetDot. Finish shows the reward's name and hands the reward to
 * OpenPackManager. The _slide handle is the busy flag: while it is set, SetActive ignores calls
 * and StartOpen does not start a second spin. _uiSlots and ActiveBalances are the state that setup
 * and spin share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game.Constants;
using Game.DataBase.Classes;
using Patterns;
using Patterns.Portable.Singletons;
using Patterns.Portable.UI.UIController;
using Patterns.Portable.UI.UISlot;
using Patterns.RangedFloat;
using Services;
using Systems.Pool;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game.UI
{
	public class OpenPackUIController : UIController
	{
		public List<SimpleUISlot> _uiSlots = new List<SimpleUISlot>();

		public Text name;
		public Image icon;
		public ScrollRect ScrollRect;

		public RectTransform root;
		
		public Transform targetDot;
		
		/// <summary>
		/// Margin past the row's left half-width at which root wraps back during both slide phases.
		/// </summary>
		float slotOffset = 280f;
		public GameObject simpleUiSlot;
		public GameObject panel;

		public Pack ActiveBalances;

		/// <summary>
		/// Number of wraps in the fast phase before the reel starts easing toward the reward.
		/// </summary>
		private int _slideTimes = 5;
		/// <summary>
		/// The current value scales fast-phase speed per second by screen width and caps the
		/// ease-in step. AddSpeed raises it to 15, and Finish puts it back to its minimum.
		/// </summary>
		private RangedFloatValue _slideSpeed = new RangedFloatValue(5, 25,5);

		public Animation anim;
		public Text text;
		public GameObject takeButton;

		private IEnumerator _slide;

		public Text CountText;

		/// <summary>
		/// Calls are ignored while a spin is running, so the panel and its controls keep their
		/// state until Slide clears _slide.
		/// </summary>
		public override void SetActive(bool state)
		{
			if (_slide != null)
			{
				return;
			}
			
			panel.SetActive(state);
			
			ScrollRect.enabled = state;
			anim.enabled = state;
			text.enabled = state;
		}

		public void Initialize(Pack pack)
		{
			SetActive(true);
			takeButton.SetActive(false);

			// The panel stays hidden when no pack is given, and the slots from the last pack are
			// left as they were.
			panel.SetActive(pack != null);
			
			if (pack == null)
			{
				Debug.Log("Pack not found;");
				
				return;
			}
			Debug.Log(pack.JsonString);
			name.text = pack.Name.InsertSymbol(' ');
			icon.sprite = GameConveter.ToSprite(pack.Id);
			
			// Old slots go back to the pool before the rebuild, so _uiSlots lists only the
			// children of the current pack.
			SmartPool.Instance.DespawnAll(root);
			_uiSlots.Clear();

			ActiveBalances = pack;
			
			// Adds the reward list twice per pass until there are at least 10 slots, so short
			// packs still fill the reel: with 3 rewards, two passes give 12 slots. An empty reward
			// list adds no slots.
			while (_uiSlots.Count < 10 && ActiveBalances.pairs.pairs.Any())
			{
			foreach (var item in ActiveBalances.pairs.pairs)
			{
				
				var spawn = SmartPool.Instance.Spawn(simpleUiSlot, root, Vector3.one);
				var slot  = spawn.GetComponent<SimpleUISlot>();
					
				_uiSlots .Add(slot);
				slot.Clear();
					
				var name = GameConveter.ToName(item.itemId);
				Debug.Log(name+item.itemId);
				slot.Init(string.Empty, GameConveter.ToSprite(name), Color.white);
				slot.SetCallback(null,item);
			}
				
				foreach (var item in ActiveBalances.pairs.pairs)
				{
				
					var spawn = SmartPool.Instance.Spawn(simpleUiSlot, root, Vector3.one);
					var slot  = spawn.GetComponent<SimpleUISlot>();
					
					_uiSlots .Add(slot);
					slot.Clear();
					
					var name = GameConveter.ToName(item.itemId);
				
					slot.Init(string.Empty, GameConveter.ToSprite(name), Color.white);
					slot.SetCallback(null,item);
				}
			}
		}

		public void StartOpen()
		{
			// Nothing spins unless OpenPackManager holds at least one active record.
			if (OpenPackManager.Instance.ActiveRecord.Count <= 0)
			{
				return;
			}
			
			if (_slide == null)
			{
				_slide = Slide();
				StartCoroutine(_slide);
			}
		}

		public void AddSpeed()
		{
			_slideSpeed.CurrentValue = 15;
		}

		public bool IsActive()
		{
			return _slide != null;
		}

		IEnumerator Slide()
		{
			SetActive(false);
			
			// The reward is chosen before scrolling, so the ease-in phase knows which slot it must
			// stop on.
			var rnd = PickRandom();
			int counter = default;
			
			
				// Fast phase: each frame moves root left by speed × Screen.width × deltaTime. At
				// speed 5, a width of 1080 and a frame time of 0.016, that is 86.4 units per
				// frame.
				while (counter < _slideTimes)
				{
					root.position -= Vector3.right * _slideSpeed.CurrentValue * Screen.width * Time.deltaTime;
					
					// Once root has moved left past half its width plus slotOffset, it jumps back
					// to -slotOffset and counts one wrap. After _slideTimes wraps the loop ends.
					if (root.localPosition.x < -(root.rect.width/2)- slotOffset)
					{
						root.localPosition = Vector3.zero - Vector3.right * slotOffset;
							
						counter++;
					}
				
					yield return null;
				}

				// Looks for a matching slot to the right of root's current x first. Failing that,
				// it takes any matching slot from index 2 on.
				var position = FindLocalPosition(rnd,root.position.x) ?? FindLocalPosition(rnd,float.MinValue);
				// Ease-in phase: each step is the distance to targetDot divided by 25, clamped to
				// the current speed. At 500 units away that gives 20, cut to 15 after AddSpeed.
				// The loop stops once the slot is within 25 units.
				while (position != null && Math.Abs(position.position.x - targetDot.position.x) > 25)
				{
					root.position -= Vector3.right * Mathf.Clamp(Math.Abs(position.position.x - targetDot.position.x)/ 25f, 0,_slideSpeed.CurrentValue);
					
					
					if (root.localPosition.x < -(root.rect.width/2)- slotOffset)
					{
						root.localPosition = Vector3.zero ;
						Debug.Log(root.localPosition);
						counter++;
					}
				
					yield return null;
				}
			
		
			// Finish runs before the handle is cleared, and clearing it is what lets SetActive and
			// StartOpen work again.
			Finish(rnd);
			_slide = null;
			yield return null;
		}

		public void Finish(PairIntFloatArray.PairIntFloat rnd)
		{
			name.text = GameConveter.ToName(rnd.itemId).InsertSymbol(' ');
			
			
			// Puts the speed back to its minimum so that an AddSpeed in this spin does not carry
			// into the next.
			_slideSpeed.CurrentValue = _slideSpeed.MinValue;
			takeButton.SetActive(true);
			
			OpenPackManager.Instance.Finish(rnd);
		}

		public void SetCount(int count)
		{
			if (CountText)
			{
				CountText.text = $"x{count}";
			}
		}

		#region Info
		
		[ContextMenu("DebugPosition")]
		public void DebugPosition()
		{
			Debug.Log(root.position);
		}

		/// <summary>
		/// Scans _uiSlots from index 2 and compares each slot's OnClickData with == against pair.
		/// It returns the first match whose world x is greater than minX, or null if there is none.
		/// </summary>
		public Transform FindLocalPosition(PairIntFloatArray.PairIntFloat pair,float minX)
		{
			for (int i = 2; i < _uiSlots.Count; i++)
			{
				var slot = _uiSlots[i];
				var data = slot.OnClickData as PairIntFloatArray.PairIntFloat;
				
				if (data == pair)
				{
					Debug.Log("Data found"+slot.transform.position.x + " " + minX + "  "+ data.itemId );
					if (slot.transform.position.x > minX)
					{
					
						return slot.transform;
					}
					
				}
			}
		
			return null;
		}
		
		/// <summary>
		/// Weighted pick. Each chance is scaled by 1/total and added up until the running sum
		/// reaches a uniform random value. With chances 1 and 3, the running sums are 0.25 and 1.0,
		/// so a roll of 0.4 returns the second pair. It returns null when there is no pack, and the
		/// last pair if rounding leaves the sum below the roll.
		/// </summary>
		public PairIntFloatArray.PairIntFloat PickRandom()
		{
			if (ActiveBalances == null)
			{
				return null;
			}
			
			var totalSum = ActiveBalances.pairs.pairs.Sum(x => x.chance);

			var normalized = 1f / totalSum;
			

			var rnd = UnityEngine.Random.value;

			float sum = 0;
			
			foreach (var pair in ActiveBalances.pairs.pairs)
			{
				sum += pair.chance * normalized;
					
				if (sum >= rnd)
				{
					return pair;
				}
			}

			return ActiveBalances.pairs.pairs.LastOrDefault();
		}
		#endregion



		
	}
}
