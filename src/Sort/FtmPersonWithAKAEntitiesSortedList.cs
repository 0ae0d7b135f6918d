/*
 * Person list whose rows can include AKA entries alongside persons. It adds a check of whether an
 * index holds an AKA row, a refresh of one AKA record, and a person-id lookup that can take AKA
 * rows into account. Each is forwarded to the database list, which is also passed to the base.
 */
namespace FTM.Data.Sort;

using System;

using FTM.Data.DB;
using FTM.Data.NextDB.Sort;

using TaldaTor.Shared.Interfaces;

internal class FtmPersonWithAKAEntitiesSortedList : FtmPersonSortedList, IFtmPersonWithAKAEntitiesSortedList
{
    private IPersonWithAKAEntitiesSortedList _dbSortedList;
    public FtmPersonWithAKAEntitiesSortedList(IPersonWithAKAEntitiesSortedList dbSortedList, Func<IDbPerson, IPerson> ftmObjectAccessor) 
        : base(dbSortedList, ftmObjectAccessor)
    {
        _dbSortedList = dbSortedList;
    }

    public bool IsAKARecord(int index) => _dbSortedList.IsAKARecord(index);

    public void UpdateAKARecord(int akaRecordID) => _dbSortedList.UpdateAKARecord(akaRecordID);

    /// <summary>
    /// considerAka defaults to true, so callers wanting only the person's own row must pass false.
    /// </summary>
    public int GetIndexByPersonId(int objectId, bool considerAka = true) => _dbSortedList.GetIndexByPersonId(objectId, considerAka);

    bool IFtmSortedList<IPerson>.IsDisposed => IsDisposed;
}
