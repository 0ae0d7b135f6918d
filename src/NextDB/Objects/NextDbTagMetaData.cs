namespace FTM.Data.NextDB.Objects
{
    /// <summary>The Tag table: named tags of one table (TableID), such as the media and task categories.</summary>
    public static class NextDbTagMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("Tag", 14,
            "Name:s", "TableID:i", "ParentID:i", "IsSystem:b", "Color:i", "Emphasize:b");
    }
}
