/*
 * Serializable value kept inside a float range. Setting the value clamps it to the range, raises
 * OnValueChange when it changed, and OnBecomeMin when it reached the minimum from above.
 */
using System;
using UnityEngine;

namespace Patterns.RangedFloat
{
	[System.Serializable]
	public class RangedFloatValue
	{
		public float MinValue;
		public float MaxValue;

		[SerializeField]
		private float _currentValue;

		public event Action<RangedFloatValue> OnValueChange;
		public event Action OnBecomeMin;

		public RangedFloatValue()
		{
		}

		public RangedFloatValue(float min, float max, float value)
		{
			MinValue = min;
			MaxValue = max;
			_currentValue = Mathf.Clamp(value, min, max);
		}

		public float CurrentValue
		{
			get { return _currentValue; }
			set
			{
				var newValue = Mathf.Clamp(value, MinValue, MaxValue);
				if (newValue == _currentValue)
				{
					return;
				}

				var wasAboveMin = _currentValue > MinValue;
				_currentValue = newValue;

				OnValueChange?.Invoke(this);
				if (wasAboveMin && _currentValue <= MinValue)
				{
					OnBecomeMin?.Invoke();
				}
			}
		}

		/// <summary>
		/// Position of the value in the range, 0 at MinValue and 1 at MaxValue; setting it moves
		/// the value to that position. For example, with range 0..200, 0.25 is 50.
		/// </summary>
		public float Percents
		{
			get
			{
				var length = MaxValue - MinValue;
				if (length == 0)
				{
					return 1f;
				}
				return Mathf.Clamp01((_currentValue - MinValue) / length);
			}
			set
			{
				CurrentValue = MinValue + Mathf.Clamp01(value) * (MaxValue - MinValue);
			}
		}

		public void SetCurrentToMax()
		{
			CurrentValue = MaxValue;
		}

		public override string ToString()
		{
			return string.Format("{0}/{1}", _currentValue, MaxValue);
		}
	}
}
