namespace FTM.Shared
{
    /// <summary>Which media files a media query returns.</summary>
    public enum MediaFileFilter
    {
        /// <summary>No filter: every media item.</summary>
        None = 0,
        /// <summary>Image files only.</summary>
        ImageOnly = 1,
        /// <summary>Every file, tap (AW) files included.</summary>
        Files = 2,
        /// <summary>Image and other files, without tap (AW) files.</summary>
        ImageAndFiles = 3,
        /// <summary>Use the filter of the global media settings.</summary>
        SameAsGlobal = 4,
    }
}
