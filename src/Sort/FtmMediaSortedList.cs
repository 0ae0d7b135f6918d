/*
 * Sorted media list over a database list. Indexing, filtering and updates come from
 * FtmUpdatableSortedList. This class adds image and tap checks and text search by forwarding to
 * the same database list, kept in a second field typed as IDbUpdatableMediaSortedList so these
 * members can be reached.
 */
namespace FTM.Data.Sort;

using System;
using FTM.Data.DB;
using FTM.Data.NextDB.Sort;
using FTM.Shared;
using TaldaTor.Shared.Interfaces;

internal class FtmMediaSortedList : FtmUpdatableSortedList<IMedia, IDbMediaFile>, IFtmMediaSortedList
{
    private readonly IDbUpdatableMediaSortedList _dbMediaSortedList;
    public FtmMediaSortedList(IDbUpdatableMediaSortedList dbSortedList, Func<IDbMediaFile, IMedia> ftmObjectAccessor) 
        : base(dbSortedList, ftmObjectAccessor)
    {
        _dbMediaSortedList = dbSortedList;
    }

    public bool HasImages => _dbMediaSortedList.HasImages;

    public bool HasTaps => _dbMediaSortedList.HasTaps;

    public int FindFirstIndex(string searchedText)
    {
        return _dbMediaSortedList.FindFirstIndex(searchedText);
    }

    public int FindNextIndex(string searchedText, int index)
    {
        return _dbMediaSortedList.FindNextIndex(searchedText, index);
    }

    public int FindPrevIndex(string searchedText, int index)
    {
        return _dbMediaSortedList.FindPrevIndex(searchedText, index);
    }

    bool IFtmSortedList<IMedia>.IsDisposed => IsDisposed;
}
