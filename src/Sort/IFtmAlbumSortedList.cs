#region Using directives


using FTM.Shared.SortedList;

using TaldaTor.Shared.Interfaces;
#endregion

namespace FTM.Data.Sort
{
    /// <summary>
    /// Sorted, filterable media list for the album view. The Find methods search only the
    /// post-filtered records and return an index into them, or -1 when nothing matches. Next and
    /// Prev step from the given index.
    /// </summary>
    public interface IFtmAlbumSortedList : IFtmUpdatableSortedList<IMedia>
    {
        /// <summary>
        /// Find first index in post-filtered records for Album list view.
        /// </summary>
        /// <param name="searchedText">The word we're searching for </param>
        /// <returns>Record index of the media item, -1 if not found</returns>
        int FindFirstIndex(string searchedText);

        /// <summary>
        /// Find next index in post-filtered records.
        /// </summary>
        /// <param name="searchedText">The word we're searching for</param>
        /// <param name="index">Index of the current media</param>
        /// <returns>Next index among media items, -1 if searched text was not found</returns>
        int FindNextIndex(string searchedText, int index);

        /// <summary>
        /// Find previous index in post-filtered records.
        /// </summary>
        /// <param name="searchedText">The word we're searching for</param>
        /// <param name="index">Index of the current media</param>
        /// <returns>Prev index among media items, -1 if searched text was not found</returns>
        int FindPrevIndex(string searchedText, int index);
    }
}
