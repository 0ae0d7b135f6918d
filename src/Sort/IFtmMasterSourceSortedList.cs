#region Using directives

using FTM.Shared.SortedList;

using TaldaTor.Shared.Interfaces;
#endregion

namespace FTM.Data.Sort
{
    /// <summary>
    /// Sorted, updatable master source list. FindFirstIndex returns -1 when nothing matches.
    /// FindNextIndex and FindPrevIndex search onward from index in the same post-filtered records.
    /// </summary>
    public interface IFtmMasterSourceSortedList : IFtmUpdatableSortedList<IMasterSource>
    {
        /// <summary>
        /// Find first index in post-filtered records.
        /// </summary>
        /// <param name="searchedText">The word we're searching for</param>
        /// <returns>Record index of the master source, -1 if not found</returns>
        int FindFirstIndex(string searchedText);

        /// <summary>
        /// Finds the next index.
        /// </summary>
        int FindNextIndex(string searchedText, int index);

        /// <summary>
        /// Finds the prev index.
        /// </summary>
        int FindPrevIndex(string searchedText, int index);
    }
}
