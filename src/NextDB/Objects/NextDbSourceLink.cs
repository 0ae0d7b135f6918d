using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A citation link row (table SourceLink).</summary>
    public class NextDbSourceLink : NextDbRecord, IDbSourceLink
    {
        internal NextDbSourceLink(DbCitationLinkManager manager)
            : base(manager)
        {
        }

        public int LinkID { get => GetInt(1); internal set => Set(1, value); }

        public int LinkTableID { get => GetInt(2); internal set => Set(2, value); }

        public int SourceID { get => GetInt(3); internal set => Set(3, value); }

        public int Stars { get => GetInt(4); set => Set(4, value); }

        public string Justification { get => GetString(5); set => Set(5, value); }

        public int CalcFlags { get => GetInt(6); set => Set(6, value); }

        public bool Calculated { get => GetBool(7); set => Set(7, value); }

        public int AssociatedFactID => LinkTableID == Manager.Database.DbFactManagerImpl.Table.LinkTableID ? LinkID : 0;

        public IDbFact AssociatedFact => AssociatedFactID > 0 ? Manager.Database.DbFactManager.Get(AssociatedFactID) : null;
    }
}
