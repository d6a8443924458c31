/*
 * Flattens a tree into a lazy depth-first, pre-order sequence, so each item is yielded before the
 * items reachable through the child selector.
 */
using System;
using System.Collections.Generic;

namespace Welvidor.PluginService
{
    public static class LinqExtensions
    {
        public static IEnumerable<T> GetDescendants<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> DescendBy)
        {
            foreach (var child in source)
            {
                yield return child;

                IEnumerable<T> col = DescendBy(child);
                // A null child collection ends that branch. The selector runs twice per item, once
                // for this check and once for the recursion.
                if (col != null)
                {
                    foreach (var descendant in DescendBy(child).GetDescendants(DescendBy))
                    {
                        yield return descendant;
                    }
                }
            }
        }
    }
}
