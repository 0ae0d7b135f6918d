using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>
    /// A row that belongs to an owner row through its LinkID and LinkTableID columns (media links,
    /// notes, tasks, tag links, web links).
    /// </summary>
    public abstract class NextDbOwnedRecord : NextDbRecord, IDbLinkObject
    {
        private readonly int _linkColumn;
        private readonly int _tableColumn;

        protected NextDbOwnedRecord(DbDataManager manager)
            : base(manager)
        {
            _linkColumn = Table.IndexOf("LinkID");
            _tableColumn = Table.IndexOf("LinkTableID");
        }

        public int LinkId => GetInt(_linkColumn);

        public int TableId => GetInt(_tableColumn);

        public IDbDataObject LinkedDataObject => NextDbLinks.Owner(Manager.Database, LinkId, TableId);

        /// <summary>The LinkTableID of the row's table (0 for an object that is no row of the tree).</summary>
        internal static int TableIdOf(IDbDataObject row) => (row as NextDbRecord)?.Table.LinkTableID ?? 0;

        /// <summary>Points the row at another owner (not saved).</summary>
        internal void SetOwner(IDbDataObject owner)
        {
            Set(_linkColumn, owner?.ID ?? 0);
            Set(_tableColumn, TableIdOf(owner));
        }
    }
}
