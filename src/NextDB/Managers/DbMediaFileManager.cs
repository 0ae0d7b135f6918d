/*
 * Creates, looks up, deletes and lists media-file rows, both files and folders; a folder's
 * contents are the rows whose ParentID is the folder's ID. Creation fills a new record and saves
 * it once. Deletion first removes the row's media links, the rows FactOwner.RemoveAllLinked
 * handles, and its backed-up original, then the row itself. Lookups build SQL WHERE fragments with
 * @p0-style parameter values, several as subqueries on the media-link or tag-link tables. Each
 * sorted-list method hands SortedList a query delegate rather than its results; the delegate runs
 * ListMedia over a candidate set, applying privacy, the file filter, a kind predicate and optional
 * folder settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FTM.Data.DB;
using FTM.Data.DF.DataObjectProvider;
using FTM.Data.NextDB.Objects;
using FTM.Data.NextDB.Sort;
using FTM.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The MediaFile table: media files and folders (a folder's media have its id as ParentID).</summary>
    public class DbMediaFileManager : DbDataManager<NextDbMediaFile>, IDbMediaFileManager
    {
        public DbMediaFileManager(FtmDatabaseNext database)
            : base(database, NextDbMediaFileMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbMediaFile(this);

        /// <summary>
        /// Handlers are attached to the inherited Saved event itself, so there is no separate
        /// media-only event to subscribe to.
        /// </summary>
        public event EventHandler<DataEventArgs> MediaSaved
        {
            add => Saved += value;
            remove => Saved -= value;
        }

        public IFtmDatabaseNext NextDB => Database;

        private string MediaLinks => NextDbMediaLinkMetaData.Table.TableName;

        private string TagLinks => NextDbTagLinkMetaData.Table.TableName;

        /// <summary>
        /// Only non-folder rows are counted, so a table holding nothing but folders gives
        /// MediaCount 0 and HasItems false.
        /// </summary>
        public int MediaCount => CountWhere("IsFolder = 0");

        public bool HasItems => MediaCount > 0;

        /// <summary>
        /// Every file row is loaded and its name tested in memory, so the cost grows with the size
        /// of the table.
        /// </summary>
        public bool HasImages => Where("IsFolder = 0").Any(m => ImageUtils.IsImage(m.FileName));

        public IDbMediaFile CreateMediaFile(MediaData data)
        {
            NextDbMediaFile media = Create();
            // A null data, or a PID that is not a non-empty Guid, gets a fresh Guid from PidOf, so
            // every new row has a PID.
            media.PIDText = PidOf(data?.PID ?? MediaID.None);
            media.CreateDate = DateTime.UtcNow;
            if (data != null)
            {
                media.FileName = data.Filename;
                media.FileType = (int)data.FileType;
                media.Caption = data.Caption;
                media.FileDate = data.Date;
                media.Description = data.Description;
                media.IsPrivate = data.IsPrivate;
                media.ParentID = data.ParentID;
                // The modified time is set only when FullPath resolves to an existing file;
                // otherwise FileModifiedTime keeps the record's default.
                string path = media.FullPath;
                if (path != null && File.Exists(path)) media.FileModifiedTime = File.GetLastWriteTimeUtc(path);
            }
            // The row is saved even when data is null, leaving a row with only its PID and
            // CreateDate set.
            media.Save();
            return media;
        }

        public IDbMediaFile CreateMediaFile(IDbDataObject owner, MediaData data, int fileOrder)
        {
            // The media row is saved before any link is made, so a null owner still leaves an
            // unlinked media row behind.
            IDbMediaFile media = CreateMediaFile(data);
            // A negative fileOrder makes AddMediaFile append the link after the owner's last one.
            if (owner != null) Database.DbMediaLinkManagerImpl.AddMediaFile(owner, media, fileOrder);
            return media;
        }

        public IDbMediaFile CreateMediaFolder(string caption)
        {
            // A folder always gets a fresh Guid PID, type OtherFile and no file name; items enter
            // it by taking its ID as their ParentID.
            NextDbMediaFile folder = Create();
            folder.PIDText = Guid.NewGuid().ToString();
            folder.CreateDate = DateTime.UtcNow;
            folder.Caption = caption;
            folder.IsFolder = true;
            folder.FileType = (int)FileTypeEnum.OtherFile;
            folder.Save();
            return folder;
        }

        /// <summary>The Guid text of a persistent id, or a new Guid when it has none.</summary>
        private static string PidOf(MediaID pid)
        {
            // Text that parses to a non-empty Guid is kept but reformatted by Guid.ToString in
            // lower-case hyphenated form; unparseable text and the empty Guid both yield a new
            // Guid.
            return Guid.TryParse(pid.ToString(), out Guid guid) && guid != Guid.Empty ? guid.ToString() : Guid.NewGuid().ToString();
        }

        /// <summary>Copies the media's values into the data.</summary>
        public static MediaData InitializeMediaDataWithDbMedia(MediaData dest, IDbMediaFile src)
        {
            dest.ID = src.ID;
            dest.PID = src.PID;
            dest.Filename = src.FileName;
            // The stored int is cast straight back to the enum, so an out-of-range number comes
            // through as an unnamed enum value without error.
            dest.FileType = (FileTypeEnum)src.FileType;
            dest.Caption = src.Caption;
            dest.Date = src.FileDate;
            dest.Description = src.Description;
            dest.IsPrivate = src.IsPrivate;
            dest.ParentID = src.ParentID;
            return dest;
        }

        IDbMediaFile IDbMediaFileManager.Get(int id) => Get(id);

        /// <summary>
        /// The typed rows are copied into a new list of the interface type.
        /// </summary>
        IList<IDbMediaFile> IDbMediaFileManager.GetAll() => GetAll().Cast<IDbMediaFile>().ToList();

        /// <summary>Deletes the media with the rows that belong to it, all as steps of the open command.</summary>
        public new void RemoveObject(IDbDataObject media)
        {
            // Objects of another record type, and rows never saved (ID zero or below), are ignored
            // without any effect.
            if (!(media is NextDbMediaFile file) || file.ID <= 0) return;
            // ToList snapshots the links first, so removing them does not change the sequence
            // being enumerated.
            foreach (var link in Database.DbMediaLinkManagerImpl.GetLinksOfMedia(file.ID).ToList())
                Database.DbMediaLinkManagerImpl.RemoveObject(link);
            FactOwner.RemoveAllLinked(file);
            var original = Database.DbMediaFileOriginalManagerImpl.GetByMediaFileId(file.ID);
            if (original != null) Database.DbMediaFileOriginalManagerImpl.RemoveObject(original);
            // The media row goes last, after the links, linked rows and original that refer to its
            // ID.
            base.RemoveObject(file);
        }

        public IList<IDbMediaFile> GetMediaFiles(IDbDataObject owner)
        {
            // Links come in the owner's FileOrder, then ID order; links whose file no longer
            // resolves are dropped, and Distinct collapses a file linked twice under the records'
            // own equality.
            return Database.DbMediaLinkManagerImpl.GetLinksOf(owner)
                .Select(link => (IDbMediaFile)Get(link.MediaFileID))
                .Where(m => m != null)
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// The whole lookup runs just to count its result.
        /// </summary>
        public int GetMediaFilesCount(IDbDataObject owner) => GetMediaFiles(owner).Count;

        public long GetCountOfAllMediaLinkedToObject(IDbDataObject owner, CancellationToken ct)
        {
            // Cancellation is checked only once, before the query work starts.
            ct.ThrowIfCancellationRequested();
            // A file counts once however many deep links reach it, and only if its row still
            // exists; a person and their fact both linking file 5 give 1.
            return Database.DbMediaLinkManagerImpl.GetDeepLinksOf(owner).Select(l => l.MediaFileID).Distinct().Count(id => Get(id) != null);
        }

        /// <summary>The media (not folders) whose children list this folder.</summary>
        internal IList<IDbMediaFile> GetChildren(int folderId)
        {
            // A zero or negative folder id returns an empty list without a query.
            if (folderId <= 0) return new List<IDbMediaFile>();
            return Where("ParentID = @p0", folderId).Cast<IDbMediaFile>().ToList();
        }

        public IEnumerable<int> GetMediaByFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) return new List<int>();
            // A row matches when its stored name equals fileName, or when its OnlyFileName form
            // equals that of fileName, both ignoring case; the check scans every file row in
            // memory.
            string onlyName = MediaFileComparer.OnlyFileName(fileName);
            return Where("IsFolder = 0")
                .Where(m => string.Equals(m.FileName, fileName, StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(MediaFileComparer.OnlyFileName(m.FileName), onlyName, StringComparison.OrdinalIgnoreCase))
                .Select(m => m.ID)
                .ToList();
        }

        public long GetMediaFileIdByFileName(string fileName, bool ignoreCase)
        {
            if (string.IsNullOrEmpty(fileName)) return -1;
            // COLLATE NOCASE is SQLite's collation, which folds only ASCII letters.
            string sql = ignoreCase ? "FileName = @p0 COLLATE NOCASE" : "FileName = @p0";
            // The first matching ID is returned, or -1 when none; with several matches, which
            // comes first is left to the query.
            return Where(sql, fileName).Select(m => (long)m.ID).DefaultIfEmpty(-1).First();
        }

        public long GetMediaFileIdByPID(string pid)
        {
            if (!Guid.TryParse(pid, out Guid guid)) return -1;
            // The Guid is reformatted before comparison and compared without case, so PIDs stored
            // in upper case still match.
            return Where("PID = @p0 COLLATE NOCASE", guid.ToString()).Select(m => (long)m.ID).DefaultIfEmpty(-1).First();
        }

        public IEnumerable<int> GetMediaIdsByNoteId(int noteId)
        {
            var note = Database.DbNoteManagerImpl.Get(noteId);
            var ids = new List<int>();
            // A note counts as a media note when its TableId equals this table's LinkTableID; the
            // result holds at most that one id, and only when the media row exists.
            if (note != null && note.TableId == Table.LinkTableID && Get(note.LinkId) != null) ids.Add(note.LinkId);
            return ids;
        }

        public IEnumerable<int> GetMediaIdsByTagId(int tagId)
        {
            // The subquery restricts tag links to the media table's LinkTableID, so a row of
            // another table sharing the same number is not picked up; the table name is
            // concatenated while the ids travel as parameters.
            return Where("ID IN (SELECT LinkID FROM [" + TagLinks + "] WHERE TagID = @p0 AND LinkTableID = @p1)", tagId, Table.LinkTableID)
                .Select(m => m.ID).ToList();
        }

        public HashSet<int> GetDefaultFoldersIdsFromDefaultName(string defaultName)
        {
            // A null name is matched as the empty string; the set drops duplicate ids.
            return new HashSet<int>(Where("IsFolder = 1 AND FileCaption = @p0 COLLATE NOCASE", defaultName ?? string.Empty).Select(m => m.ID));
        }

        public bool HasItemsWithTagId(int tagId)
        {
            // A tag id of zero or below stands for uncategorized: true when any file has no media
            // tag link.
            return tagId > 0 ? GetMediaIdsByTagId(tagId).Any() : Uncategorized().Any();
        }

        private IEnumerable<NextDbMediaFile> Uncategorized()
        {
            // Folders are excluded, as are files with any tag link under the media table's
            // LinkTableID.
            return Where("IsFolder = 0 AND ID NOT IN (SELECT LinkID FROM [" + TagLinks + "] WHERE LinkTableID = @p0)", Table.LinkTableID);
        }

        private IEnumerable<NextDbMediaFile> LinkedTo(bool linked, params int[] ownerTables)
        {
            // One placeholder per table id, in array order; two tables give "@p0, @p1".
            string tables = string.Join(", ", ownerTables.Select((t, i) => "@p" + i));
            // linked true keeps files with at least one link from the listed tables; false keeps
            // files with none; the ints are boxed into an object array to serve as parameter
            // values.
            return Where("IsFolder = 0 AND ID " + (linked ? "IN" : "NOT IN") + " (SELECT MediaFileID FROM [" + MediaLinks + "] WHERE LinkTableID IN (" + tables + "))",
                ownerTables.Cast<object>().ToArray());
        }

        /// <summary>
        /// ToList runs the query each time the property is read; nothing is cached.
        /// </summary>
        public IEnumerable<IDbMediaFile> MediaLinkedToAnyPerson => LinkedTo(true, NextDbPersonMetaData.Table.LinkTableID).ToList();

        public IEnumerable<IDbMediaFile> MediaNotLinkedToAnyPerson => LinkedTo(false, NextDbPersonMetaData.Table.LinkTableID).ToList();

        /// <summary>
        /// Sources are matched under both the master-source and the source table ids.
        /// </summary>
        public IEnumerable<IDbMediaFile> MediaLinkedToAnySource =>
            LinkedTo(true, NextDbMasterSourceMetaData.Table.LinkTableID, NextDbSourceMetaData.Table.LinkTableID).ToList();

        public IEnumerable<IDbMediaFile> MediaNotLinkedToAnySource =>
            LinkedTo(false, NextDbMasterSourceMetaData.Table.LinkTableID, NextDbSourceMetaData.Table.LinkTableID).ToList();

        /// <summary>Whether the media passes the file filter (folders always pass; the folder settings decide on them).</summary>
        internal static bool PassesFilter(IDbMediaFile media, MediaFileFilter filter, bool includePrivate)
        {
            // The privacy test comes before the folder test, so private folders are excluded too
            // when includePrivate is false.
            if (!includePrivate && media.IsPrivate) return false;
            if (media.IsFolder) return true;
            // Files of type AW or with a name IsTap accepts are excluded by both image filters.
            bool tap = media.FileType == (int)FileTypeEnum.AW || ImageUtils.IsTap(media.FileName);
            switch (filter)
            {
                case MediaFileFilter.ImageOnly: return !tap && ImageUtils.IsImage(media.FileName);
                case MediaFileFilter.ImageAndFiles: return !tap;
                // Any other filter value accepts every file.
                default: return true;
            }
        }

        /// <summary>
        /// The media of a list: those that pass the filter; without folder settings every file and
        /// no folder, with them the content of the folder (folders, and files unless only folders).
        /// </summary>
        private IEnumerable<IDbMediaFile> ListMedia(IEnumerable<NextDbMediaFile> candidates, Func<IDbMediaFile, bool> kind, bool includePrivate,
            MediaFileFilter filter, FolderSettings? folderSettings)
        {
            var media = candidates.Where(m => PassesFilter(m, filter, includePrivate));
            // Without folder settings the hierarchy is ignored: folders are dropped and every file
            // satisfying kind is listed, wherever it sits.
            if (folderSettings == null)
                return media.Where(m => !m.IsFolder && kind(m)).ToList();

            FolderSettings folders = folderSettings.Value;
            var result = new List<IDbMediaFile>();
            // With folder settings only direct children of FolderId are considered.
            foreach (var m in media.Where(m => m.ParentID == folders.FolderId))
            {
                if (m.IsFolder)
                {
                    // GetChildren counts every row with that parent, before any privacy or file
                    // filter, and costs one query per folder listed.
                    if (folders.ShowEmptyFolders || GetChildren(m.ID).Count > 0) result.Add(m);
                }
                else if (!folders.FoldersOnly && kind(m))
                {
                    result.Add(m);
                }
            }
            return result;
        }

        private Task<IDbUpdatableMediaSortedList> SortedList(Func<IEnumerable<IDbMediaFile>> query, MediaFileSortOrder sortOrder, FolderSettings? folderSettings)
        {
            // Folders sort first only when folder settings are given and ask for it.
            var comparer = new MediaFileComparer(sortOrder, folderSettings?.FoldersFirst ?? false);
            // The list keeps the query delegate and runs it itself, so each re-evaluation sees
            // current rows.
            IDbUpdatableMediaSortedList list = new DbMediaSortedList(query, comparer, this, Database.DbMediaLinkManagerImpl, Database.DbTagLinkManagerImpl);
            return Task.FromResult(list);
        }

        private IEnumerable<NextDbMediaFile> OfOwner(IDbDataObject owner)
        {
            // A null owner means the whole table, folders included; otherwise the owner's linked
            // files.
            return owner == null ? GetAll() : GetMediaFiles(owner).Cast<NextDbMediaFile>();
        }

        /// <summary>
        /// A file of type AW passes IsPhoto but is then removed by the ImageOnly and ImageAndFiles
        /// filters in PassesFilter.
        /// </summary>
        private static bool IsPhoto(IDbMediaFile media) =>
            ImageUtils.IsImage(media.FileName) || ImageUtils.IsTap(media.FileName) || media.FileType == (int)FileTypeEnum.AW;

        private static bool IsStory(IDbMediaFile media) => ImageUtils.IsStory(media.FileName);

        public Task<IDbUpdatableMediaSortedList> GetSortedPhotosMedia(MediaFileSortOrder sortOrder, IDbDataObject owner, bool includePrivate, MediaFileFilter filter, FolderSettings? folderSettings)
        {
            return SortedList(() => ListMedia(OfOwner(owner), IsPhoto, includePrivate, filter, folderSettings), sortOrder, folderSettings);
        }

        public Task<IDbUpdatableMediaSortedList> GetSortedStoriesMedia(MediaFileSortOrder sortOrder, IDbDataObject owner, bool includePrivate, MediaFileFilter filter, FolderSettings? folderSettings)
        {
            return SortedList(() => ListMedia(OfOwner(owner), IsStory, includePrivate, filter, folderSettings), sortOrder, folderSettings);
        }

        private IEnumerable<NextDbMediaFile> Tagged(IDbTag tag, IEnumerable<NextDbMediaFile> media)
        {
            // A null tag applies no narrowing; otherwise the tagged ids are read once each time
            // the query runs.
            if (tag == null) return media;
            var tagged = new HashSet<int>(GetMediaIdsByTagId(tag.ID));
            return media.Where(m => tagged.Contains(m.ID));
        }

        public Task<IDbUpdatableMediaSortedList> GetSortedForSpecificObjectBySortOrder(MediaFileSortOrder sortOrder, IDbTag tag, MediaFileFilter filter, bool includePrivate, FolderSettings? folderSettings)
        {
            // The kind predicate accepts every file, so only the tag, privacy, filter and folder
            // settings narrow the list.
            return SortedList(() => ListMedia(Tagged(tag, GetAll()), m => true, includePrivate, filter, folderSettings), sortOrder, folderSettings);
        }

        public Task<IDbUpdatableMediaSortedList> GetSortedMediaWithTagAndLinkedToObject(MediaFileSortOrder sortOrder, IDbTag tag, IDbDataObject owner, MediaFileFilter filter, bool includePrivate, FolderSettings? folderSettings)
        {
            return SortedList(() => ListMedia(Tagged(tag, OfOwner(owner)), m => true, includePrivate, filter, folderSettings), sortOrder, folderSettings);
        }

        /// <summary>Folders are listed as they are; only the files are narrowed to those of the set.</summary>
        private IEnumerable<NextDbMediaFile> FilesOf(IEnumerable<NextDbMediaFile> files) => files.Concat(Where("IsFolder = 1"));

        public Task<IDbUpdatableMediaSortedList> GetSortedUncategorizedMedia(MediaFileSortOrder sortOrder, bool includePrivate, MediaFileFilter filter, FolderSettings? folderSettings)
        {
            // The files lack tag links, while all folders are added back through FilesOf so folder
            // navigation still works; folders are never tested for tags.
            return SortedList(() => ListMedia(FilesOf(Uncategorized()), m => true, includePrivate, filter, folderSettings), sortOrder, folderSettings);
        }

        public Task<IDbUpdatableMediaSortedList> GetSortedUnlinkedPersonMedia(MediaFileSortOrder sortOrder, bool includePrivate, MediaFileFilter filter, FolderSettings? folderSettings)
        {
            // Files with no person link, plus all folders.
            return SortedList(() => ListMedia(FilesOf(LinkedTo(false, NextDbPersonMetaData.Table.LinkTableID)), m => true, includePrivate, filter, folderSettings),
                sortOrder, folderSettings);
        }

        public Task<IDbUpdatableMediaSortedList> GetSortedUnlinkedMasterSourceMedia(MediaFileSortOrder sortOrder, bool includePrivate, MediaFileFilter filter, FolderSettings? folderSettings)
        {
            // Files linked to neither a master source nor a source, plus all folders.
            return SortedList(() => ListMedia(FilesOf(LinkedTo(false, NextDbMasterSourceMetaData.Table.LinkTableID, NextDbSourceMetaData.Table.LinkTableID)),
                m => true, includePrivate, filter, folderSettings), sortOrder, folderSettings);
        }
    }
}
