using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using FTM.Data.DB;
using FTM.Data.DF.DataObjectProvider;
using FTM.Data.NextDB.Sort;
using FTM.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>
    /// The media files and media folders of the tree. The sorted lists take a sort order, an
    /// includePrivate flag (false leaves private media out), a file filter and, for folder views,
    /// the folder settings (null: no folders, media of every folder).
    /// </summary>
    public interface IDbMediaFileManager
    {
        /// <summary>A media row was added, changed or removed.</summary>
        event EventHandler<DataEventArgs> MediaSaved;

        IFtmDatabaseNext NextDB { get; }

        /// <summary>The number of media files (folders not counted).</summary>
        int MediaCount { get; }

        bool HasItems { get; }

        bool HasImages { get; }

        /// <summary>Adds and saves a media file described by the data.</summary>
        IDbMediaFile CreateMediaFile(MediaData data);

        /// <summary>Adds and saves a media file and attaches it to the owner at that position (-1: last).</summary>
        IDbMediaFile CreateMediaFile(IDbDataObject owner, MediaData data, int fileOrder);

        /// <summary>Adds and saves a top-level media folder.</summary>
        IDbMediaFile CreateMediaFolder(string caption);

        IDbMediaFile Get(int id);

        IList<IDbMediaFile> GetAll();

        /// <summary>Deletes the media with its links, the rows that belong to it (tag links, notes, ...) and its backup mark.</summary>
        void RemoveObject(IDbDataObject media);

        /// <summary>The media attached to the owner, in their order.</summary>
        IList<IDbMediaFile> GetMediaFiles(IDbDataObject owner);

        int GetMediaFilesCount(IDbDataObject owner);

        /// <summary>The number of distinct media attached to the owner or to its facts, families and their citations.</summary>
        long GetCountOfAllMediaLinkedToObject(IDbDataObject owner, CancellationToken ct);

        /// <summary>The ids of the media whose file name, or its last part, is that name (case ignored).</summary>
        IEnumerable<int> GetMediaByFileName(string fileName);

        /// <summary>The id of the first media stored with that file name, or -1.</summary>
        long GetMediaFileIdByFileName(string fileName, bool ignoreCase);

        /// <summary>The id of the media with that persistent id, or -1.</summary>
        long GetMediaFileIdByPID(string pid);

        /// <summary>The media that the note belongs to (none or one).</summary>
        IEnumerable<int> GetMediaIdsByNoteId(int noteId);

        /// <summary>The media tagged with that tag.</summary>
        IEnumerable<int> GetMediaIdsByTagId(int tagId);

        /// <summary>The ids of the folders whose caption is that name.</summary>
        HashSet<int> GetDefaultFoldersIdsFromDefaultName(string defaultName);

        /// <summary>Whether a media file has that tag; tag id 0 or less: whether one has no tag at all.</summary>
        bool HasItemsWithTagId(int tagId);

        IEnumerable<IDbMediaFile> MediaLinkedToAnyPerson { get; }

        IEnumerable<IDbMediaFile> MediaNotLinkedToAnyPerson { get; }

        /// <summary>Media attached to a source or a citation.</summary>
        IEnumerable<IDbMediaFile> MediaLinkedToAnySource { get; }

        IEnumerable<IDbMediaFile> MediaNotLinkedToAnySource { get; }

        /// <summary>Image and tap files, of the owner (null: of the tree).</summary>
        Task<IDbUpdatableMediaSortedList> GetSortedPhotosMedia(MediaFileSortOrder sortOrder, IDbDataObject owner, bool includePrivate, MediaFileFilter filter, FolderSettings? folderSettings);

        /// <summary>Text documents, of the owner (null: of the tree).</summary>
        Task<IDbUpdatableMediaSortedList> GetSortedStoriesMedia(MediaFileSortOrder sortOrder, IDbDataObject owner, bool includePrivate, MediaFileFilter filter, FolderSettings? folderSettings);

        /// <summary>The media of a category tag (null: every media).</summary>
        Task<IDbUpdatableMediaSortedList> GetSortedForSpecificObjectBySortOrder(MediaFileSortOrder sortOrder, IDbTag tag, MediaFileFilter filter, bool includePrivate, FolderSettings? folderSettings);

        /// <summary>The media of the owner that have the tag (null: every media of the owner).</summary>
        Task<IDbUpdatableMediaSortedList> GetSortedMediaWithTagAndLinkedToObject(MediaFileSortOrder sortOrder, IDbTag tag, IDbDataObject owner, MediaFileFilter filter, bool includePrivate, FolderSettings? folderSettings);

        /// <summary>The media without a category.</summary>
        Task<IDbUpdatableMediaSortedList> GetSortedUncategorizedMedia(MediaFileSortOrder sortOrder, bool includePrivate, MediaFileFilter filter, FolderSettings? folderSettings);

        /// <summary>The media attached to no person.</summary>
        Task<IDbUpdatableMediaSortedList> GetSortedUnlinkedPersonMedia(MediaFileSortOrder sortOrder, bool includePrivate, MediaFileFilter filter, FolderSettings? folderSettings);

        /// <summary>The media attached to no source or citation.</summary>
        Task<IDbUpdatableMediaSortedList> GetSortedUnlinkedMasterSourceMedia(MediaFileSortOrder sortOrder, bool includePrivate, MediaFileFilter filter, FolderSettings? folderSettings);
    }
}
