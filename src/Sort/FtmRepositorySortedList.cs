/*
 * Sorted repository list: the base class handles indexing, filtering and updates. Text search
 * (first, next, previous) is forwarded to the database repository list, stored here because the
 * base holds it only as IUpdatableSortedList.
 */
namespace FTM.Data.Sort;

using System;
using FTM.Data.DB;
using FTM.Data.NextDB.Sort;
using TaldaTor.Shared.Interfaces;

internal class FtmRepositorySortedList : FtmUpdatableSortedList<IRepository, IDbRepository>, IFtmRepositorySortedList
{
    private readonly IDbUpdatableRepositorySortedList _dbSortedList;
    public FtmRepositorySortedList(IDbUpdatableRepositorySortedList dbSortedList, Func<IDbRepository, IRepository> ftmObjectAccessor) 
        : base(dbSortedList, ftmObjectAccessor)
    {
        _dbSortedList = dbSortedList;
    }

    public int FindFirstIndex(string searchedText)
    {
        return _dbSortedList.FindFirstIndex(searchedText);
    }

    public int FindNextIndex(string searchedText, int index)
    {
        return _dbSortedList.FindNextIndex(searchedText, index);
    }

    public int FindPrevIndex(string searchedText, int index)
    {
        return _dbSortedList.FindPrevIndex(searchedText, index);
    }

    bool IFtmSortedList<IRepository>.IsDisposed => IsDisposed;
}
