namespace FTM.Data.NextDB.Objects
{
    /// <summary>The AwNode table: the album-walk node of a media file, its album as a JSON payload.</summary>
    public static class NextDbAwNodeMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("AwNode", 25,
            "MediaFileID:i", "Payload:s");
    }
}
