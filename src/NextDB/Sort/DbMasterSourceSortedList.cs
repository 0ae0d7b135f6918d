/*
 * Lists master sources sorted by the given title function, ascending or descending. All list
 * behaviour comes from DbRecordSortedList; this constructor only passes on the manager and
 * settings.
 */
using System;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;
using FTM.Data.NextDB.Objects;

namespace FTM.Data.NextDB.Sort
{
    /// <summary>The master sources sorted by their formatted text.</summary>
    public class DbMasterSourceSortedList : DbRecordSortedList<NextDbMasterSource, IDbMasterSource>, IDbUpdatableMasterSourceSortedList
    {
        internal DbMasterSourceSortedList(DbMasterSourceManager manager, Func<NextDbMasterSource, string> title, bool ascending)
            : base(manager, title, ascending)
        {
        }
    }
}
