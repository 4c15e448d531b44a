/*
 * Serializable float range that draws random values, tests inclusive membership, and maps a value
 * to its clamped 0 to 1 position.
 */
using UnityEngine;

namespace Patterns.RangedFloat
{
	[System.Serializable]
	public class RangedFloat
	{
		public float
			MinValue,
			MaxValue = float.PositiveInfinity;

		public RangedFloat()
		{
		}

		public RangedFloat(float minValue, float maxValue)
		{
			MinValue = minValue;
			MaxValue = maxValue;
		}

		public float RandomValue
		{
			get { return UnityEngine.Random.Range(MinValue, MaxValue); }
		}

		public bool RangeContains(float value)
		{
			return !(value < MinValue) && !(value > MaxValue);
		}

		public float Percents(float value)
		{
			// For example, with range 2..6, a value of 5 gives 3/4 = 0.75, and values outside the
			// range clamp to 0 or 1.
			return Mathf.Clamp((value - MinValue) / (MaxValue - MinValue), 0, 1f);
		}
	}
}
