using FTM.Data.DB;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The media files whose original was backed up before an edit.</summary>
    public interface IDbMediaFileOriginalManager
    {
        /// <summary>The mark of the media file, or null.</summary>
        IDbMediaFileOriginal GetByMediaFileId(int mediaFileId);

        /// <summary>Marks the media file (once), with the hash of the original when known.</summary>
        IDbMediaFileOriginal Insert(int mediaFileId, string fileHash);
    }
}
