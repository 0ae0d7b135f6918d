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

        public event EventHandler<DataEventArgs> CitationLinkSaved
        {
            add => Saved += value;
            remove => Saved -= value;
        }

        public IDbSourceLink CreateLink(int linkId, int linkTableId, int sourceId)
        {
            NextDbSourceLink link = Create();
            link.LinkID = linkId;
            link.LinkTableID = linkTableId;
            link.SourceID = sourceId;
            link.Save();
            return link;
        }

        public IDbSourceLink GetLink(int linkId, int linkTableId, int sourceId) =>
            Where("[LinkID] = @p0 AND [LinkTableID] = @p1 AND [SourceID] = @p2", linkId, linkTableId, sourceId).FirstOrDefault();

        public IList<IDbSourceLink> GetLinks(int linkId, int linkTableId) =>
            Where("[LinkID] = @p0 AND [LinkTableID] = @p1", linkId, linkTableId).Cast<IDbSourceLink>().ToList();

        public IList<IDbSourceLink> GetLinksOfCitation(int sourceId) =>
            Where("[SourceID] = @p0", sourceId).Cast<IDbSourceLink>().ToList();
    }
}
