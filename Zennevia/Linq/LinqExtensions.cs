/*
 * Walks a sequence depth-first in pre-order: each item is yielded, then everything fnRecurse gives
 * for it, recursively, before the next item.
 */
using System;
using System.Collections.Generic;
using Zennevia.Collections;

namespace Zennevia.Linq
{
    public static class LinqExtensions
    {
		public static IEnumerable<T> Descendants<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> fnRecurse)
		{
			foreach (T node in source)
			{
				yield return node;

				foreach (T childNode in Descendants(fnRecurse(node), fnRecurse))
                    yield return childNode;
			}
		}
    }
}
