namespace FTM.Data.NextDB.Objects
{
    /// <summary>The MediaLink table: a media file attached to an owner row (LinkID in the table LinkTableID).</summary>
    public static class NextDbMediaLinkMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("MediaLink", 11,
            "LinkID:i", "LinkTableID:i", "MediaFileID:i", "FileOrder:i");
    }
}
