using FTM.Data.DB;

namespace FTM.Data.NextDB.Sort
{
    /// <summary>Repositories sorted by name, searchable by text.</summary>
    public interface IDbUpdatableRepositorySortedList : IUpdatableSortedList<IDbRepository>
    {
        /// <summary>The first position whose name contains the searched text (case-insensitive), or -1.</summary>
        int FindFirstIndex(string searchedText);

        /// <summary>The first position after index whose name contains the searched text, or -1.</summary>
        int FindNextIndex(string searchedText, int index);

        /// <summary>The last position before index whose name contains the searched text, or -1.</summary>
        int FindPrevIndex(string searchedText, int index);
    }
}
