#region Using directives

using FTM.Shared.SortedList;

using TaldaTor.Shared.Interfaces;
#endregion

namespace FTM.Data.Sort
{
    /// <summary>
    /// Sorted, updatable media list for the Media page. HasImages and HasTaps tell whether any
    /// listed item is an image or a non-image. The Find methods search only the post-filtered
    /// records, step from the given index, and return -1 when nothing matches.
    /// </summary>
    public interface IFtmMediaSortedList : IFtmUpdatableSortedList<IMedia>
    {
        /// <summary>
        /// True if any of the media in question is an image.
        /// </summary>
        bool HasImages { get; }

        /// <summary>
        /// True if any of the media in question is a tap or other non-image media.
        /// </summary>
        bool HasTaps { get; }

        /// <summary>
        /// Find first index amoung post-filtered media records for Media page. Used by search control.
        /// </summary>
        /// <param name="searchedText">The word we're searching for</param>
        /// <returns>Record index of the media item, -1 if not found</returns>
        int FindFirstIndex(string searchedText);

        /// <summary>
        /// Find next index among post-filtered media record start at index
        /// </summary>
        /// <param name="searchedText">The word we're searching for</param>
        /// <returns>Next index among media items, -1 if searched text was not found</returns>
        int FindNextIndex(string searchedText, int index);

        /// <summary>
        /// Find previous index among post-filtered media record start at index
        /// </summary>
        /// <param name="searchedText">The word we're searching for</param>
        /// <returns>Prev index among media items, -1 if searched text was not found</returns>
        int FindPrevIndex(string searchedText, int index);
    }
}
