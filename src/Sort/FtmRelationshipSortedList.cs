/*
 * Relationship sorted list that takes all of its behaviour from FtmUpdatableSortedList, binding
 * the database relationship list and accessor to IFtmRelationshipSortedList.
 */
namespace FTM.Data.Sort;

using System;

using FTM.Data.DB;
using FTM.Data.NextDB.Sort;

using TaldaTor.Shared.Interfaces;

internal class FtmRelationshipSortedList : FtmUpdatableSortedList<IRelationship, IDbRelationship>, IFtmRelationshipSortedList
{
    public FtmRelationshipSortedList(IDbUpdatableRelationshipSortedList dbSortedList, Func<IDbRelationship, IRelationship> ftmObjectAccessor) 
        : base(dbSortedList, ftmObjectAccessor)
    {
    }

    bool IFtmSortedList<IRelationship>.IsDisposed => IsDisposed;
}
