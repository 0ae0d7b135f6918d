/*
 * Generic base that adds filtering and refresh to FtmSortedList by forwarding to an
 * IUpdatableSortedList, the same database list handed to the base. SetFilteredIds passes the
 * filter, mode and EmptyIdsListResetsFilter, which is true unless a subclass overrides it. Update
 * returns the database update wrapped by TaskExtensions.IgnoreExceptions. FilterMode and
 * GetFilteredIds read their state back from the database list.
 */
namespace FTM.Data.Sort;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using FTM.Data.DB;
using FTM.Data.NextDB.Sort;
using FTM.Shared;

using TaldaTor.Shared.Interfaces;

using Shared = TaldaTor.Shared;

internal class FtmUpdatableSortedList<FtmObjectType, DbObjectType> : FtmSortedList<FtmObjectType, DbObjectType>, IFtmUpdatableSortedList<FtmObjectType> 
    where FtmObjectType : class
    where DbObjectType : IDbDataObject
{
    private IUpdatableSortedList<DbObjectType> _dbSortedList;
    public FtmUpdatableSortedList(IUpdatableSortedList<DbObjectType> dbSortedList, Func<DbObjectType, FtmObjectType> ftmObjectAccessor) 
        : base(dbSortedList, ftmObjectAccessor)
    {
        // Sets the default for this class. A subclass overriding the property with its own value
        // still wins, because every read goes through the virtual getter.
        EmptyIdsListResetsFilter = true;
        _dbSortedList = dbSortedList;
    }

    protected IUpdatableSortedList<DbObjectType> UpdatableList => _dbSortedList;

    public IList<int> GetFilteredIds()
    {
        return UpdatableList.GetFilteredIds();
    }

    /// <summary>
    /// Passed with every SetFilteredIds call, so it decides how the database list treats an empty
    /// id list.
    /// </summary>
    protected virtual bool EmptyIdsListResetsFilter { get; }

    public Task SetFilteredIds(IList<int> filteredIds, SortedList.FilterMode filterMode)
    {
        return UpdatableList.SetFilteredIds(
            filteredIds, 
            filterMode, 
            EmptyIdsListResetsFilter);
    }

    public Task Update()
    {
        return Shared.TaskExtensions.IgnoreExceptions(UpdatableList.Update());
    }

    public void UpdateRecord(long recordID)
    {
        UpdatableList.UpdateRecord(recordID);
    }

    public SortedList.FilterMode FilterMode => UpdatableList.FilterMode;

    bool IFtmSortedList<FtmObjectType>.IsDisposed => IsDisposed;

}
