namespace FTM.Data.DB
{
    /// <summary>A media file attached to an owner row.</summary>
    public interface IDbMediaLink : IDbLinkObject
    {
        int MediaFileID { get; }

        /// <summary>The position of the media among the owner's media.</summary>
        int FileOrder { get; set; }
    }
}
