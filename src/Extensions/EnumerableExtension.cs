/*
 * Adds two enumeration helpers. One flattens a tree of items level by level through a child
 * selector. The other splits an enum value into the declared members whose bits it contains.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zalbedex.Extensions
{
    public static class EnumerableExtension
    {
        public static IEnumerable<T> SelectManyRecursive<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> selector)
        {
            var result = source.SelectMany(selector);
            // Recursion ends at the first level whose selector output is empty. For roots, then
            // children, then grandchildren, it yields all children first and then all
            // grandchildren. A selector that never yields an empty level does not end.
            if (!result.Any())
            {
                return result;
            }

            return result.Concat(result.SelectManyRecursive(selector));
        }

        /// <summary>
        /// Returns every flag set in the given enum value
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static IEnumerable<Enum> GetFlags(Enum input)
        {
            // A declared member with value zero is always yielded, since HasFlag of zero is true
            // for any input.
            foreach (Enum value in Enum.GetValues(input.GetType()))
                if (input.HasFlag(value))
                    yield return value;
        }
    }
}
