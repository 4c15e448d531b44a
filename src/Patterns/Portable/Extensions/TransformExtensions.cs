/*
 * Extension methods that reparent objects, set child layers, filter components by distance, and
 * look up components on a GameObject. The lookups check the object itself first and only then
 * widen the search to its parents or children. The create variants add a component to the root
 * only when every search came back empty.
 */
namespace Patterns.Portable.Extensions
{
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	public static class TransformExtensions
	{
		public static void AddChildren(this Transform transform, params GameObject[] children)
		{
			// Assigning transform.parent keeps each child's world position, and elements are
			// reparented in array order.
			System.Array.ForEach(children, child => { child.transform.parent = transform; });
		}

		public static void AddChildren(this Transform transform, params Component[] children)
		{
			System.Array.ForEach(children, child => { child.transform.parent = transform; });
		}

		public static void SetChildLayers(this Transform transform, int layer, bool recursive = false)
		{
			// Enumerating a Transform yields only direct children, so the root keeps its own layer
			// and recursion reaches deeper levels depth-first.
			foreach (Transform tr in transform)
			{
				tr.gameObject.layer = layer;
				if (recursive)
				{
					SetChildLayers(tr, layer, recursive);
				}
			}
		}
		public static List<T> InRadius<T>(this Transform root, IEnumerable<T> array, float radius)
			where T : Component
		{
			// Squaring once lets the filter compare squared distances without a square root:
			// radius 3 becomes 9, so an object 2.5 away (6.25) is kept and one exactly 3 away is
			// dropped by the strict less-than.
			radius *= radius;
			return array.Where(x => (Vector3.SqrMagnitude(x.transform.position - root.transform.position) < radius)).ToList();
		}

		public static T FindParentComponent<T>(this Component root) where T : Component
		{
			var source = root.gameObject.GetComponent<T>();
			if (source == null)
			{
				source = root.gameObject.GetComponentInParent<T>();
			}

			return source;
		}

		public static T FindChildComponent<T>(this Component root) where T : Component
		{
			var source = root.gameObject.GetComponent<T>();
			if (source == null)
			{
				source = root.gameObject.GetComponentInChildren<T>();
			}

			return source;
		}

		public static T FindParentComponent<T>(this GameObject root) where T : Component
		{
			var source = root.GetComponent<T>();
			if (source == null)
			{
				source = root.GetComponentInParent<T>();
			}

			return source;
		}

		public static T FindChildComponent<T>(this GameObject root) where T : Component
		{
			var source = root.GetComponent<T>();
			if (source == null)
			{
				source = root.GetComponentInChildren<T>();
			}

			return source;
		}

		public static T FindChildComponent<T>(this GameObject root, bool inactive) where T : Component
		{
			var source = root.GetComponent<T>();
			if (source == null)
			{
				// Passing inactive as true lets the child search also return components on
				// inactive children.
				source = root.GetComponentInChildren<T>(inactive);
			}

			return source;
		}

		public static T FindChildOrCreateComponent<T>(this GameObject root) where T : Component
		{
			var source = root.GetComponent<T>();
			if (source == null)
			{
				source = root.GetComponentInChildren<T>();
			}

			if (source == null)
			{
				source = root.AddComponent<T>();
			}

			return source;
		}

		public static T FindOrCreateComponent<T>(this GameObject root) where T : Component
		{
			var source = root.GetComponent<T>();
			if (source == null)
			{
				source = root.AddComponent<T>();
			}

			return source;
		}
	}
}
