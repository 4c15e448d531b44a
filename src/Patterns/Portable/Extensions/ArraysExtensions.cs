using System.Collections.Generic;
using System.Linq;

namespace Patterns.Portable.Extensions
{
	/// <summary>
	/// Helpers for arrays, lists and other sequences.
	/// </summary>
	public static class ArraysExtensions
	{
		/// <summary>
		/// True for null or for a sequence with no elements.
		/// </summary>
		public static bool IsNullOrEmpty<T>(this IEnumerable<T> collection)
		{
			if (collection == null)
			{
				return true;
			}
			var sized = collection as ICollection<T>;
			if (sized != null)
			{
				return sized.Count == 0;
			}
			return !collection.Any();
		}

		/// <summary>
		/// A uniformly chosen element, or the default for a null or empty sequence.
		/// </summary>
		public static T PeekRandom<T>(this IEnumerable<T> collection)
		{
			if (collection == null)
			{
				return default(T);
			}
			var list = collection as IList<T> ?? collection.ToList();
			if (list.Count == 0)
			{
				return default(T);
			}
			return list[UnityEngine.Random.Range(0, list.Count)];
		}
	}
}
