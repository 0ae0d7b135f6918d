using System;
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
    }
}
