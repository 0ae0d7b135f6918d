#region Using directives

using System.Collections.Generic;
using System.Threading.Tasks;

using FTM.Shared.SortedList;

using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;
#endregion

namespace FTM.Data.Sort
{
    /// <summary>
    /// Sorted list that can be rebuilt or patched per record. UpdateRecord takes a long SortID, but
    /// filtered IDs are int. SetFilteredIds uses FilterMode.Union unless another mode is passed,
    /// and the FilterMode property reports the mode in effect.
    /// </summary>
    public interface IFtmUpdatableSortedList<T> : IFtmSortedList<T>
    {
        /// <summary>
        /// Updates sorted list. Call this async. when you load freshly migrated file, that's the first moment when sorting is possible
        /// and can call it in this case synchronously also.
        /// </summary>
        Task Update();

        /// <summary>
        /// Updates sorted list for a single record. Call this after every database modification.
        /// </summary>
        /// <param name="recordID">An index (which is SortID in the database table) of the record to update. There can be 0 values also, so don't handle 0 as npos!</param>
        void UpdateRecord(long recordID);

        /// <summary>
        /// Gets the list of filtered IDs.
        /// </summary>
        /// <remarks>Able to use it like this: globalSortedList.SetFilteredIDs(localSortedList.Intersection(globalSortedList.GetFilteredIDs())); </remarks>
        IList<int> GetFilteredIds();

        /// <summary>
        /// Sets the IDs of records we want to have in filtered list.
        /// </summary>
        Task SetFilteredIds(IList<int> filteredIds, FilterMode filterMode = FilterMode.Union);

        /// <summary>
        /// Gets the current filtering mode.
        /// </summary>
        FilterMode FilterMode { get; }
    }
}
