using System;
using System.Collections.Generic;
using FTM.Data.DB;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>
    /// The citation links (table SourceLink): which owner (a fact, usually) cites which citation.
    /// The event's values are [1] LinkID, [2] LinkTableID, [3] SourceID.
    /// </summary>
    public interface IDbCitationLinkManager
    {
        event EventHandler<DataEventArgs> CitationLinkSaved;

        /// <summary>Links the owner (linkId in the table linkTableId) to the citation and saves the link.</summary>
        IDbSourceLink CreateLink(int linkId, int linkTableId, int sourceId);

        /// <summary>The owner's link to the citation, or null.</summary>
        IDbSourceLink GetLink(int linkId, int linkTableId, int sourceId);

        /// <summary>The owner's links, in id order.</summary>
        IList<IDbSourceLink> GetLinks(int linkId, int linkTableId);

        /// <summary>The links that cite the citation, in id order.</summary>
        IList<IDbSourceLink> GetLinksOfCitation(int sourceId);

        void RemoveObject(IDbDataObject link);
    }
}
