namespace FTM.Data.NextDB.Objects
{
    /// <summary>The TagLink table: a tag attached to a row (LinkID in the table LinkTableID).</summary>
    public static class NextDbTagLinkMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("TagLink", 15,
            "TagID:i", "LinkID:i", "LinkTableID:i");
    }
}
