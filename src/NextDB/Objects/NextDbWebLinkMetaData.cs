namespace FTM.Data.NextDB.Objects
{
    /// <summary>The WebLink table: a web address of an owner row.</summary>
    public static class NextDbWebLinkMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("WebLink", 16,
            "LinkID:i", "LinkTableID:i", "Url:s", "Title:s");
    }
}
