namespace FTM.Data.NextDB.Sort
{
    /// <summary>Citation texts sorted by text; the ids are the citations' ids.</summary>
    public interface IDbCitationsTextSortedList : ISortedList<string>
    {
        /// <summary>The first position whose text contains the searched text (case-insensitive), or -1.</summary>
        int FindFirstIndex(string searchedText);

        /// <summary>The first position after index whose text contains the searched text, or -1.</summary>
        int FindNextIndex(string searchedText, int index);

        /// <summary>The last position before index whose text contains the searched text, or -1.</summary>
        int FindPrevIndex(string searchedText, int index);
    }
}
