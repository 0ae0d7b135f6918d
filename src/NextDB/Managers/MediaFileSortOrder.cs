namespace FTM.Data.NextDB.Managers
{
    /// <summary>How media lists are sorted. Every order falls back to the media id for equal keys.</summary>
    public enum MediaFileSortOrder
    {
        /// <summary>By caption, or the file name (without folder) where there is no caption.</summary>
        Caption,
        /// <summary>By the date of the picture, then as Caption.</summary>
        DateTaken,
        /// <summary>As Caption.</summary>
        ByCaption,
        /// <summary>By the file name without its folder.</summary>
        ByOnlyFileName,
        /// <summary>As Caption: the caption, or the file name where there is none.</summary>
        ByTranslatedCaption,
        /// <summary>By the whole stored file name (with its folder).</summary>
        ByTranslatedFileName,
    }
}
