using System.Collections.Generic;
using UnityEngine;

namespace Patterns.Portable.Extensions
{
	public static class PhysicsExtensions
	{
		/// <summary>
		/// The hit whose point is nearest to the position; the default hit for an empty list.
		/// </summary>
		public static RaycastHit Nearest(this IEnumerable<RaycastHit> hits, Vector3 position)
		{
			RaycastHit nearest = default(RaycastHit);
			float best = float.PositiveInfinity;
			foreach (var hit in hits)
			{
				float distance = (hit.point - position).sqrMagnitude;
				if (distance < best)
				{
					best = distance;
					nearest = hit;
				}
			}
			return nearest;
		}

		/// <summary>
		/// The launch velocity of the given speed that brings the body to the target: under gravity
		/// the lower of the two ballistic arcs, aimed straight when the target is out of reach or
		/// the body ignores gravity.
		/// </summary>
		public static Vector3 CalculateVelocity(this Rigidbody body, Vector3 target, float speed)
		{
			Vector3 start = body.position;
			Vector3 delta = target - start;
			if (!body.useGravity || Physics.gravity.sqrMagnitude == 0f)
			{
				return delta.normalized * speed;
			}

			float g = Physics.gravity.magnitude;
			Vector3 up = -Physics.gravity / g;
			float height = Vector3.Dot(delta, up);
			Vector3 flat = delta - up * height;
			float distance = flat.magnitude;
			if (distance < 0.0001f)
			{
				return (height >= 0 ? up : -up) * speed;
			}

			float speed2 = speed * speed;
			float root = speed2 * speed2 - g * (g * distance * distance + 2f * height * speed2);
			if (root < 0f)
			{
				return delta.normalized * speed;
			}
			float angle = Mathf.Atan((speed2 - Mathf.Sqrt(root)) / (g * distance));
			return flat / distance * (Mathf.Cos(angle) * speed) + up * (Mathf.Sin(angle) * speed);
		}
	}
}
