/*
 * Manages the SourceLink rows that tie citations to what cites them. DbCitationManager uses
 * GetLinksOfCitation when it deletes a citation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The SourceLink table (citation links).</summary>
    public class DbCitationLinkManager : DbDataManager<NextDbSourceLink>, IDbCitationLinkManager
    {
        public DbCitationLinkManager(FtmDatabaseNext database)
            : base(database, NextDbSourceLinkMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbSourceLink(this);

        /// <summary>
        /// Adding or removing a handler forwards to the base Saved event, so handlers hear every
        /// save of this table's rows.
        /// </summary>
        public event EventHandler<DataEventArgs> CitationLinkSaved
        {
            add => Saved += value;
            remove => Saved -= value;
        }

        /// <summary>The links that cite the citation, in id order.</summary>
        internal IList<IDbSourceLink> GetLinksOfCitation(int sourceId) =>
            Where("[SourceID] = @p0", sourceId).Cast<IDbSourceLink>().ToList();
    }
}
