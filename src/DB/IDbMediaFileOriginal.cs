namespace FTM.Data.DB
{
    /// <summary>Marks a media file whose original was backed up before an edit.</summary>
    public interface IDbMediaFileOriginal : IDbDataObject
    {
        int MediaFileID { get; }

        /// <summary>Deletes the row.</summary>
        void Remove();
    }
}
