using System;
using System.Collections.Generic;

namespace LitJson
{
	public static class LinqExtensions
	{
		// Calls action for each element, in order.
		public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
		{
			// A null source throws before any call; an empty one calls nothing.
			foreach (T item in source)
			{
				action(item);
			}
		}
	}
}
