using System;
using System.Collections.Generic;

namespace TaldaTor.Shared.Utility
{
    public static class CollectionExtensions
    {
        /// <summary>Adds the items at the end, in order (as List.AddRange, for any collection).</summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            if (collection == null) throw new ArgumentNullException(nameof(collection));
            if (items == null) throw new ArgumentNullException(nameof(items));
            foreach (var item in items)
                collection.Add(item);
        }
    }
}
