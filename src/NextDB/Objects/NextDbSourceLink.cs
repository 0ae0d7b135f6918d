using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A citation link row (table SourceLink). The rating columns are read by the history builder only.</summary>
    public class NextDbSourceLink : NextDbRecord, IDbSourceLink
    {
        internal NextDbSourceLink(DbCitationLinkManager manager)
            : base(manager)
        {
        }

        /// <summary>Record id of the owner.</summary>
        public int LinkID => GetInt(1);

        /// <summary>The owner's table (its LinkTableID).</summary>
        public int LinkTableID => GetInt(2);

        public int SourceID => GetInt(3);

        public int AssociatedFactID => LinkTableID == Manager.Database.DbFactManagerImpl.Table.LinkTableID ? LinkID : 0;

        public IDbFact AssociatedFact => AssociatedFactID > 0 ? Manager.Database.DbFactManager.Get(AssociatedFactID) : null;
    }
}
