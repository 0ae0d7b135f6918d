namespace FTM.Shared
{
    /// <summary>The kind of file behind a media item, as the media record stores it.</summary>
    public enum FileTypeEnum
    {
        ImageFile = 0,
        OtherFile = 1,
        /// <summary>An album-walk (tap) file.</summary>
        AW = 2,
    }
}
