using System.Collections.Generic;

namespace Alsanor.Utils
{
	/// <summary>Random picks and shuffles draw from UnityEngine.Random, so that a seeded run repeats.</summary>
	public static class ListExtensions
	{
		/* Return a random element of the list. */
		public static T Random<T>(this IList<T> list)
		{
			return list[UnityEngine.Random.Range(0, list.Count)];
		}

		/* Put the elements in a random order (Fisher-Yates). */
		public static void Shuffle<T>(this IList<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				T swap = list[i];
				list[i] = list[j];
				list[j] = swap;
			}
		}

		/* Add the item unless the list already contains it. */
		public static void Ensure<T>(this IList<T> list, T item)
		{
			if (!list.Contains(item))
			{
				list.Add(item);
			}
		}
	}
}
