namespace FTM.Data.DF.DataObjectProvider
{
    /// <summary>How media queries show the folders (albums) of one parent folder.</summary>
    public readonly struct FolderSettings
    {
        public FolderSettings(int folderId, bool foldersFirst, bool showEmptyFolders, bool foldersOnly)
        {
            FolderId = folderId;
            FoldersFirst = foldersFirst;
            ShowEmptyFolders = showEmptyFolders;
            FoldersOnly = foldersOnly;
        }

        /// <summary>The folder whose content is listed (0 = the top level).</summary>
        public int FolderId { get; }
        public bool FoldersFirst { get; }
        public bool ShowEmptyFolders { get; }
        public bool FoldersOnly { get; }
    }
}
