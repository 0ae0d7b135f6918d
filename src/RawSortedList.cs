/*
 * Exposes a database sorted list as an IFtmSortedList without converting its items. Every member
 * forwards to the wrapped list, and disposing releases it.
 */
using System;
using System.Collections.Generic;
using FTM.Data.NextDB.Sort;
using TaldaTor.Shared;

namespace FTM.Data;

internal class RawSortedList<T> : RefCountDisposable, IFtmSortedList<T>
{
    private ISortedList<T> _sortedList;

    public bool IsDisposed { get; private set; }

    /// <summary>
    /// Items come back as stored, with none of the accessor or null handling that FtmSortedList
    /// applies.
    /// </summary>
    public T this[int index] => _sortedList[index];

    public RawSortedList(ISortedList<T> sortedList)
    {
        if (sortedList == null)
        {
            throw new ArgumentNullException("sortedList");
        }

        _sortedList = sortedList;
    }

    public int IndexOf(int itemId)
    {
        return _sortedList.IndexOf(itemId);
    }

    public int Count => _sortedList.Count;

    public bool Contains(int itemId)
    {
        return _sortedList.Contains(itemId);
    }

    public int GetObjectIdByIndex(int index)
    {
        return _sortedList.GetObjectIdByIndex(index);
    }

    /// <summary>
    /// Nulling the field after disposal means later member calls no longer reach the released list.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _sortedList.Dispose();
            _sortedList = null;
        }
    }

    public IList<int> GetOrderedIDs()
    {
        return _sortedList.GetOrderedIDs();
    }
}
