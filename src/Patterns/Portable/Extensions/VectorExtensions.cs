using System.Collections.Generic;
using UnityEngine;

namespace Patterns.Portable.Extensions
{
	public static class VectorExtensions
	{
		/// <summary>
		/// The live component nearest to the point, or null when there is none.
		/// </summary>
		public static T Closest<T>(this Vector3 point, IEnumerable<T> components) where T : Component
		{
			T closest = null;
			float best = float.PositiveInfinity;
			if (components == null)
			{
				return null;
			}
			foreach (var component in components)
			{
				if (component == null)
				{
					continue;
				}
				float distance = (component.transform.position - point).sqrMagnitude;
				if (distance < best)
				{
					best = distance;
					closest = component;
				}
			}
			return closest;
		}

		/// <summary>
		/// A random point in the box between the two corners.
		/// </summary>
		public static Vector3 Random(this Vector3 min, Vector3 max)
		{
			return new Vector3(
				UnityEngine.Random.Range(min.x, max.x),
				UnityEngine.Random.Range(min.y, max.y),
				UnityEngine.Random.Range(min.z, max.z));
		}
	}
}
