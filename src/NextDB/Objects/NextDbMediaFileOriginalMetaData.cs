namespace FTM.Data.NextDB.Objects
{
    /// <summary>The MediaFileOriginal table: media files whose original was backed up before an edit.</summary>
    public static class NextDbMediaFileOriginalMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("MediaFileOriginal", 27,
            "MediaFileID:i", "FileHash:s");
    }
}
