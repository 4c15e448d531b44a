/*
 * Field attribute holding a lower and upper bound; it can draw a random float between them and
 * print both bounds for debugging.
 */
using System;
using UnityEngine;

namespace Patterns.RangedFloat
{
	[System.Serializable]
	[AttributeUsage(AttributeTargets.Field)]
	public class MinMaxRange : PropertyAttribute
	{
		public float
			MinValue,
			MaxValue;

		public MinMaxRange(float min, float max)
		{
			MaxValue = max;
			MinValue = min;
		}

		public float GetRandomValue()
		{
			// The float overload of Unity's Random.Range treats both bounds as inclusive.
			return UnityEngine.Random.Range(MinValue, MaxValue);
		}

		public override string ToString()
		{
			return string.Format("MinMaxRange: [MinValue = {0}; MaxValue = {1}]", MinValue, MaxValue);
		}
	}
}
