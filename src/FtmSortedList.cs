/*
 * Presents a database sorted list as a list of higher-level objects, converting each database item
 * through the supplied accessor when it is read by index. ID-based queries pass straight to the
 * database list, and disposing releases that list.
 */
using System;
using System.Collections.Generic;
using FTM.Data.DB;
using FTM.Data.NextDB.Sort;
using TaldaTor.Shared;

namespace FTM.Data;

internal class FtmSortedList<FtmObjectType, DbObjectType> : RefCountDisposable, IFtmSortedList<FtmObjectType> where FtmObjectType : class where DbObjectType : IDbDataObject
{
    private ISortedList<DbObjectType> _dbSortedList;

    private Func<DbObjectType, FtmObjectType> _ftmObjectAccessor;

    /// <summary>
    /// A null database item yields null instead of being passed to the accessor.
    /// </summary>
    public FtmObjectType this[int index]
    {
        get
        {
            FtmObjectType result = default(FtmObjectType);
            DbObjectType val = _dbSortedList[index];
            if (val != null)
            {
                result = _ftmObjectAccessor(val);
            }

            return result;
        }
    }

    public FtmSortedList(ISortedList<DbObjectType> dbSortedList, Func<DbObjectType, FtmObjectType> ftmObjectAccessor)
    {
        if (dbSortedList == null)
        {
            throw new ArgumentNullException("dbSortedList");
        }

        if (ftmObjectAccessor == null)
        {
            throw new ArgumentNullException("ftmObjectAccessor");
        }

        _dbSortedList = dbSortedList;
        _ftmObjectAccessor = ftmObjectAccessor;
    }

    /// <summary>
    /// After disposal the inner list is null, so IndexOf returns -1 and Count returns 0 instead of
    /// throwing.
    /// </summary>
    public int IndexOf(int itemId)
    {
        return _dbSortedList?.IndexOf(itemId) ?? (-1);
    }

    public int Count => _dbSortedList?.Count ?? 0;

    public bool Contains(int itemId)
    {
        return _dbSortedList.Contains(itemId);
    }

    public int GetObjectIdByIndex(int index)
    {
        return _dbSortedList.GetObjectIdByIndex(index);
    }

    /// <summary>
    /// Clearing the field here is what makes IndexOf and Count fall back to -1 and 0.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _dbSortedList.Dispose();
            _dbSortedList = null;
        }
    }

    /// <summary>
    /// This member checks disposal explicitly and throws ObjectDisposedException.
    /// </summary>
    public IList<int> GetOrderedIDs()
    {
        if (base.IsDisposed)
        {
            throw new ObjectDisposedException(GetType().ToString());
        }

        return _dbSortedList.GetOrderedIDs();
    }

    bool IFtmSortedList<FtmObjectType>.IsDisposed => base.IsDisposed;
}
