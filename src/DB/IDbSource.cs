using System;
using System.Collections.Generic;

namespace FTM.Data.DB
{
    /// <summary>
    /// A citation row (table Source): a reference to a master source with the detail
    /// (PageNumber), the transcribed text (Comment), the reference note (Footnote, RTF) and a web
    /// address. Facts and other owners cite it through source links.
    /// </summary>
    public interface IDbSource : IDbDataObject
    {
        /// <summary>The persistent id shared with other copies of the tree; Guid.Empty for none.</summary>
        Guid PID { get; set; }

        /// <summary>Record id of the master source; 0 for none.</summary>
        int MasterSourceID { get; set; }

        /// <summary>The master source row, or null.</summary>
        IDbMasterSource MasterSource { get; }

        /// <summary>Where in the source the information is (citation detail).</summary>
        string PageNumber { get; set; }

        /// <summary>The citation text.</summary>
        string Comment { get; set; }

        /// <summary>The reference note, as RTF.</summary>
        string Footnote { get; }

        string Url { get; set; }

        /// <summary>The links of owners (facts...) that cite this citation, in id order.</summary>
        IList<IDbSourceLink> SourceLinks { get; }

        /// <summary>The media files linked to this citation.</summary>
        IList<IDbMediaFile> MediaFiles { get; }

        /// <summary>
        /// Called with the differences that a change will make to the counts of the master source's
        /// citations and of their media (for example -1 and minus the citation's media before the
        /// citation is removed).
        /// </summary>
        void UpdateCounts(int sourceCountDelta, int mediaCountDelta);
    }
}
