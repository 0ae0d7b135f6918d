/*
 * Declares the MediaFile table's name, id and column list; each entry is a column name followed by
 * a one-letter type after the colon.
 */
namespace FTM.Data.NextDB.Objects
{
    /// <summary>The MediaFile table: media files and media folders (albums).</summary>
    public static class NextDbMediaFileMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("MediaFile", NextDbUtil.MediaFile,
            "FileName:s", "FileCaption:s", "FileDescription:s", "FileDate:s", "IsPrivate:b", "ParentID:i", "PID:s",
            "FileType:i", "IsFolder:b", "Thumbnail:x", "WatermarkId:l", "FileHash:s", "FileModifiedTime:t",
            "CreateDate:t", "ChangeDate:i");
    }
}
