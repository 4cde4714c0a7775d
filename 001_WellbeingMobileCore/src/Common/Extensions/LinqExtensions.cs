using System;
using System.Collections.Generic;
using System.Linq;

namespace WellbeingMobile.Core.Common.Extensions
{
    public static class LinqExtensions
    {
        /// <summary>
        /// Removes null values from Linq result.
        /// </summary>
        public static IEnumerable<T> RemoveNulls<T>(this IEnumerable<T> linqResult)
                where T : class
        {
            // A null sequence gives an empty list instead of throwing. Filtering is deferred until
            // enumeration.
            return linqResult?.Where(l => l != null) ?? new List<T>();
        }

        /// <summary>
        /// Removes null or empty string values from Linq result.
        /// </summary>
        public static IEnumerable<string> RemoveBlanks(this IEnumerable<string> linqResult)
        {
            // Whitespace-only strings are removed as well as null and empty ones.
            return linqResult?.Where(l => !string.IsNullOrWhiteSpace(l)) ?? new List<string>();
        }

        /// <summary>
        /// Returns distinct elements by a specified key selector property.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            // Keeps the first element for each key in source order, evaluated lazily. A null
            // source throws only when enumerated.
            var seenKeys = new HashSet<TKey>();
            foreach (var element in source)
            {
                if (seenKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }

        /// <summary>
        /// Processes every item in a source for side-effects.
        /// </summary>
        public static void ProcessItem<T>(this IEnumerable<T> linqResult, Action<T> action)
            where T : class
        {
            // ToList forces the lazy Select to run at once. Null items and a null action are
            // skipped, but a null source throws.
            linqResult.Select(c =>
            {
                if (c != null)
                {
                    action?.Invoke(c);
                }

                return c;
            }).ToList();
        }
    }
}
