namespace FTM.Data.DB
{
    /// <summary>A named tag of one table, such as a media or task category.</summary>
    public interface IDbTag : IDbDataObject
    {
        string Name { get; set; }

        /// <summary>The LinkTableID of the table whose rows the tag is for.</summary>
        int TableId { get; }

        bool IsSystem { get; }

        int? Color { get; set; }

        bool Emphasize { get; set; }
    }
}
