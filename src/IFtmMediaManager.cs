/*
 * Media queries for a tree: a HasImages flag, an async sorted album list, async sorted media lists
 * for different selections, and synchronous lookups by file name and by category.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FTM.Data.Sort;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    public interface IFtmMediaManager
    {
        bool HasImages { get; }

       
        Task<IFtmAlbumSortedList> GetSortedAlbums();
        /// <summary>
        /// Every sorted media query here defaults folderId to 0 and takes MediaSortedListOptions
        /// flags, so callers choose image-only or folder inclusion per call.
        /// </summary>
        Task<IFtmMediaSortedList> GetSortedAssociatedMediaFilteredByCategory(string categoryName, MediaSortedListOptions opt, int folderId = 0); // normal media
        
        Task<IFtmMediaSortedList> GetSortedPhotosMedia(MediaSortedListOptions opt, int folderId = 0); // photo media
        Task<IFtmMediaSortedList> GetSortedStoriesMedia(MediaSortedListOptions opt, int folderId = 0); // story media
        Task<IFtmMediaSortedList> GetSortedUncategorizedMedia(MediaSortedListOptions opt, int folderId = 0); // uncategorized media
        Task<IFtmMediaSortedList> GetSortedUnlinkedPersonMedia(MediaSortedListOptions opt, int folderId = 0); // media not linked to person
        Task<IFtmMediaSortedList> GetSortedUnlinkedMasterSourceMedia(MediaSortedListOptions opt, int folderId = 0); // media not linked to master source

        IList<int> FindMediaIdByFileName(string fileName);
        IList<IMedia> FindMediaByName(string fileName);
        bool HasMediaOfCategory(string categoryName);
    }
}
