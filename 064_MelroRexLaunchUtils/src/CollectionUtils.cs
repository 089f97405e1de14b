using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace MelroRex.LaunchUtils
{
    /// <summary>Checks and conversions of collections, also reachable as extension methods.</summary>
    public static class CollectionUtils
    {
        /// <summary>Whether the collection is null or has no item.</summary>
        public static bool IsEmpty<T>(this IEnumerable<T> collection)
        {
            return collection == null || !collection.Any();
        }

        public static bool IsNotEmpty<T>(this IEnumerable<T> collection)
        {
            return !IsEmpty(collection);
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> collection)
        {
            return IsEmpty(collection);
        }

        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> items)
        {
            return items == null ? new ObservableCollection<T>() : new ObservableCollection<T>(items);
        }

        /// <summary>Appends the items in their order; nothing for a null list.</summary>
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            if (collection == null || items == null)
            {
                return;
            }
            foreach (var item in items.ToList())
            {
                collection.Add(item);
            }
        }

        /// <summary>The items with the first of each key kept, in their order.</summary>
        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> items, Func<T, TKey> keySelector)
        {
            var seen = new HashSet<TKey>();
            foreach (var item in items)
            {
                if (seen.Add(keySelector(item)))
                {
                    yield return item;
                }
            }
        }
    }
}
