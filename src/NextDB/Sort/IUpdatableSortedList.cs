using System.Collections.Generic;
using System.Threading.Tasks;
using FTM.Shared.SortedList;

namespace FTM.Data.NextDB.Sort
{
    /// <summary>A sorted list that can be sorted again and filtered to a set of ids.</summary>
    public interface IUpdatableSortedList<T> : ISortedList<T>
    {
        /// <summary>Reads and sorts the rows again.</summary>
        Task Update();

        /// <summary>Takes a change of one row into account.</summary>
        void UpdateRecord(long recordID);

        /// <summary>The ids that pass the filter, in list order.</summary>
        IList<int> GetFilteredIds();

        /// <summary>
        /// Filters the list: Include keeps the ids, Exclude drops them, Union adds them to the ids
        /// that pass now, Intersection keeps only those of them that pass now, None shows every
        /// row. An empty list shows every row again when emptyIdsListResetsFilter is true.
        /// </summary>
        Task SetFilteredIds(IList<int> filteredIds, FilterMode filterMode, bool emptyIdsListResetsFilter);

        /// <summary>The filter in effect: None, Include or Exclude.</summary>
        FilterMode FilterMode { get; }
    }
}
