using System;
using System.Collections.Generic;
using System.Linq;

namespace SybeMex.CollectionExtensions
{
    public static class EnumerableExtensions
    {
        public static void ForEachExt<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
            {
                action(item);
            }
        }

        public static IEnumerable<T> FindAllExt<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            return items.Where(predicate);
        }
    }
}
