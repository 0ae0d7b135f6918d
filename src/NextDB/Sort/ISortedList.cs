using System;
using System.Collections.Generic;

namespace FTM.Data.NextDB.Sort
{
    /// <summary>
    /// A sorted list of rows of one table, held as their ids. Index reads give the row; the
    /// list follows the table's changes.
    /// </summary>
    public interface ISortedList<T> : IDisposable
    {
        T this[int index] { get; }

        int Count { get; }

        bool Contains(int id);

        /// <summary>The position of the row with that id, or -1.</summary>
        int IndexOf(int id);

        int GetObjectIdByIndex(int index);

        /// <summary>The ids in list order.</summary>
        IList<int> GetOrderedIDs();
    }
}
