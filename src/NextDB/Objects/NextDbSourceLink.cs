using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A citation link row (table SourceLink). The rating columns are read by the history builder only.</summary>
    public class NextDbSourceLink : NextDbOwnedRecord, IDbSourceLink
    {
        internal NextDbSourceLink(DbCitationLinkManager manager)
            : base(manager)
        {
        }

        public int SourceID { get => GetInt(3); internal set => Set(3, value); }

        public int AssociatedFactID => TableId == Manager.Database.DbFactManagerImpl.Table.LinkTableID ? LinkId : 0;

        public IDbFact AssociatedFact => AssociatedFactID > 0 ? Manager.Database.DbFactManager.Get(AssociatedFactID) : null;
    }
}
