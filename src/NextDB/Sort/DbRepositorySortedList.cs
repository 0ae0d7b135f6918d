/*
 * Lists repositories in Name order, using the record list's text sort, search and save tracking.
 */
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;
using FTM.Data.NextDB.Objects;

namespace FTM.Data.NextDB.Sort
{
    /// <summary>The repositories sorted by name.</summary>
    public class DbRepositorySortedList : DbRecordSortedList<NextDbRepository, IDbRepository>, IDbUpdatableRepositorySortedList
    {
        /// <summary>
        /// A null name sorts as empty text, and equal names are ordered by id.
        /// </summary>
        internal DbRepositorySortedList(DbRepositoryManager manager, bool ascending)
            : base(manager, r => r.Name, ascending)
        {
        }
    }
}
