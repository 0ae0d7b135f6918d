/*
 * Turns MediaSortedListOptions flags into the folder settings and media filter used to build
 * sorted media lists; the settings are null when folders are not included.
 */
using FTM.Data.DF.DataObjectProvider;

namespace FTM.Data
{
	static class MediaSortedListOptionsExtenstions
	{
		/// <summary>
		/// isImageOnly is set before the folder check, so it is assigned even when null is
		/// returned. The third FolderSettings argument is fixed to true here; the other overload
		/// passes showEmptyFolders in that place.
		/// </summary>
		public static FolderSettings? Read(this MediaSortedListOptions opt ,int folderId, out bool isImageOnly)
		{
			isImageOnly = (opt & MediaSortedListOptions.ImagesOnly) == MediaSortedListOptions.ImagesOnly;

			if ((opt & MediaSortedListOptions.IncludeFolders) != MediaSortedListOptions.IncludeFolders)
			{
				return null;
			}

			return new FolderSettings(folderId,
				(opt & MediaSortedListOptions.IncludeFoldersFirst) == MediaSortedListOptions.IncludeFoldersFirst,
				true,
				(opt & MediaSortedListOptions.FoldersOnly) == MediaSortedListOptions.FoldersOnly
				);
		}

		/// <summary>
		/// Filter mapping: no flags gives None. ImagesOnly with IncludeTapFiles gives None, and
		/// ImagesOnly alone gives ImageOnly. IncludeTapFiles alone gives Files, and anything else
		/// gives ImageAndFiles. Example: IncludeFolders alone gives ImageAndFiles and non-null
		/// settings.
		/// </summary>
		public static FolderSettings? Read(this MediaSortedListOptions opt, int folderId, out FTM.Shared.MediaFileFilter filter, bool showEmptyFolders=true)
		{
            filter = opt == MediaSortedListOptions.None ? FTM.Shared.MediaFileFilter.None : opt.HasFlag(MediaSortedListOptions.ImagesOnly) ?
				opt.HasFlag(MediaSortedListOptions.IncludeTapFiles) ? FTM.Shared.MediaFileFilter.None : FTM.Shared.MediaFileFilter.ImageOnly :
				opt.HasFlag(MediaSortedListOptions.IncludeTapFiles) ? FTM.Shared.MediaFileFilter.Files : FTM.Shared.MediaFileFilter.ImageAndFiles;
 
			if ((opt & MediaSortedListOptions.IncludeFolders) != MediaSortedListOptions.IncludeFolders)
			{
				return null;
			}


			return new FolderSettings(folderId,
				(opt & MediaSortedListOptions.IncludeFoldersFirst) == MediaSortedListOptions.IncludeFoldersFirst,
				showEmptyFolders,
				(opt & MediaSortedListOptions.FoldersOnly) == MediaSortedListOptions.FoldersOnly
				);
		}
	}
}
