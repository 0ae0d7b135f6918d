#region Using directives


using FTM.Shared.SortedList;
#endregion

namespace FTM.Data.Sort
{
    /// <summary>
    /// Sorted list of citation text strings. It derives from IFtmSortedList rather than
    /// IFtmUpdatableSortedList. FindFirstIndex returns -1 when nothing matches.
    /// </summary>
    public interface IFtmCitationTextSortedList : IFtmSortedList<string>
    {
        /// <summary>
        /// Find first index in post-filtered records. Used by search control.
        /// </summary>
        /// <param name="searchedText">The word we're searching for</param>
        /// <returns>Record index of the person, -1 if not found</returns>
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
