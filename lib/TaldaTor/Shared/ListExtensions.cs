using System;
using System.Collections.Generic;

namespace TaldaTor.Shared
{
    public static class ListExtensions
    {
        /// <summary>The first item that matches, or default(T) (as List.Find, for any IList).</summary>
        public static T Find<T>(this IList<T> list, Predicate<T> match)
        {
            if (list == null) throw new ArgumentNullException(nameof(list));
            if (match == null) throw new ArgumentNullException(nameof(match));
            foreach (var item in list)
                if (match(item))
                    return item;
            return default(T);
        }
    }
}
