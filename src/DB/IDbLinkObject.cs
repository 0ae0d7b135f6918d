namespace FTM.Data.DB
{
    /// <summary>A row that belongs to an owner row: LinkId in the table whose LinkTableID is TableId.</summary>
    public interface IDbLinkObject : IDbDataObject
    {
        /// <summary>The id of the owner row.</summary>
        int LinkId { get; }

        /// <summary>The LinkTableID of the owner's table.</summary>
        int TableId { get; }

        /// <summary>The owner row, or null when it no longer exists.</summary>
        IDbDataObject LinkedDataObject { get; }
    }
}
