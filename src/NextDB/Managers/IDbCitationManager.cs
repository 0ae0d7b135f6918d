using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FTM.Data.DB;
using FTM.Data.NextDB.Sort;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The citations (table Source) of the tree.</summary>
    public interface IDbCitationManager
    {
        event EventHandler<DataEventArgs> CitationSaved;

        /// <summary>The number of citations.</summary>
        int SourceCount { get; }

        /// <summary>A new citation, not saved until Save (or InitializeDbSourceWithCitationData).</summary>
        IDbSource CreateSource();

        /// <summary>Copies the data into the row (Location to PageNumber, CitationText to Comment) and saves it.</summary>
        void InitializeDbSourceWithCitationData(IDbSource dest, CitationData src);

        IDbSource Get(int id);

        IList<IDbSource> GetAll();

        IEnumerable<IDbSource> EnumerateAllObjects();

        /// <summary>The citations of the master source, in id order; empty for null.</summary>
        IList<IDbSource> GetAssociatedSources(IDbMasterSource masterSource);

        /// <summary>The citations that nothing cites (SourceListFilterType has no values to narrow them by).</summary>
        IEnumerable<IDbSource> GetUnlinkedSources(SourceListFilterType filterType);

        /// <summary>The ids of the citations that own the web link.</summary>
        IEnumerable<int> GetCitationIdByWebLinkId(int webLinkId);

        /// <summary>
        /// The id of a stored citation equal to the described one, or 0. A citation is equal when
        /// its detail, text and web address are (null and empty alike), its PID is when pid is
        /// given, and its master source is: the one of masterSourceId when given, else one whose
        /// text in the format is masterSourceText (and whose PID is masterSourcePid when given),
        /// else none.
        /// </summary>
        int FindCitation(string pid, string citationText, string location, string url, string masterSourceText,
            string masterSourcePid, int? masterSourceId, FormatInfo masterSourceFormat);

        /// <summary>The prepared texts (citation id to text) sorted by text.</summary>
        Task<IDbCitationsTextSortedList> CreatePrepareCitationSortedList(IDictionary<int, string> preparedData);

        /// <summary>Removes the citation with the links that cite it and the rows that belong to it (media links, notes, web links...).</summary>
        void RemoveObject(IDbDataObject citation);
    }
}
