namespace FTM.Data.DB
{
    /// <summary>Marks a media file whose original was backed up before an edit.</summary>
    public interface IDbMediaFileOriginal : IDbDataObject
    {
        /// <summary>Deletes the row.</summary>
        void Remove();
    }
}
