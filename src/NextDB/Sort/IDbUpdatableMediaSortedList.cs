using FTM.Data.DB;

namespace FTM.Data.NextDB.Sort
{
    /// <summary>
    /// A sorted list of media files. The searches look at the titles (caption, else file name) of
    /// the listed media and return a position, or -1.
    /// </summary>
    public interface IDbUpdatableMediaSortedList : IUpdatableSortedList<IDbMediaFile>
    {
        /// <summary>Whether a listed media is an image.</summary>
        bool HasImages { get; }

        /// <summary>Whether a listed media is a tap file or another file that is no image.</summary>
        bool HasTaps { get; }

        int FindFirstIndex(string searchedText);

        /// <summary>The next match after the position.</summary>
        int FindNextIndex(string searchedText, int index);

        /// <summary>The previous match before the position.</summary>
        int FindPrevIndex(string searchedText, int index);
    }
}
