/*
 * Manages master sources: creating and filling them from MasterSourceData and back, deleting them
 * along with their citations and linked rows, sorting them by formatted title, and finding which
 * master sources and citations a media file is linked to. Per-master-source counts of citations
 * and media are kept in _counts. The first GetCounts call hooks the citation and media link
 * managers' Saved events, and from then on any save in either one empties the whole cache, so the
 * next call queries again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;
using FTM.Data.NextDB.Sort;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>
    /// The MasterSource table. It also answers which master sources and citations a media file
    /// is linked to (MediaLink: [1] LinkID, [2] LinkTableID, [3] MediaFileID), and keeps the counts of each master source's citations and media until the Source or
    /// MediaLink table changes.
    /// </summary>
    public class DbMasterSourceManager : DbDataManager<NextDbMasterSource>, IDbMasterSourceManager
    {
        /// <summary>
        /// Counts by master source id, filled lazily by GetCounts. Non-positive ids are never
        /// stored.
        /// </summary>
        private readonly Dictionary<int, SourceCounts> _counts = new Dictionary<int, SourceCounts>();
        /// <summary>
        /// Set once the Saved handlers are attached, so they are not attached twice.
        /// </summary>
        private bool _countsFollowChanges;

        public DbMasterSourceManager(FtmDatabaseNext database)
            : base(database, NextDbMasterSourceMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbMasterSource(this);

        public event EventHandler<DataEventArgs> SourceSaved
        {
            add => Saved += value;
            remove => Saved -= value;
        }

        public int ObjectsCount => Count;

        /// <summary>
        /// Create does not save, so the returned source exists only in memory until Save is called.
        /// </summary>
        public IDbMasterSource CreateMasterSource(string title)
        {
            NextDbMasterSource source = Create();
            source.Title = title;
            return source;
        }

        /// <summary>
        /// Save runs even when src is null, leaving dest's current values.
        /// </summary>
        public void InitializeDbMasterSourceWithMasterSourceData(IDbMasterSource dest, MasterSourceData src)
        {
            if (src != null)
            {
                // PID is kept unchanged unless the source's PID is valid and parses as a Guid.
                if (src.PID.IsValid && Guid.TryParse(src.PID.ToString(), out Guid pid)) dest.PID = pid;
                dest.Title = src.Title;
                dest.Author = src.Author;
                dest.PublisherName = src.PublisherName;
                dest.PublisherLocation = src.PublisherLocation;
                dest.PublishDate = src.PublishDate;
                dest.CallNumber = src.CallNumber;
                dest.Comments = src.Comment;
                // A non-positive repository id is stored as 0.
                dest.RepositoryID = src.RepositoryID > 0 ? src.RepositoryID : 0;
            }
            dest.Save();
        }

        /// <summary>Copies the row's fields into the data.</summary>
        public static void InitializeMasterSourceDataWithDbMasterSource(MasterSourceData dest, IDbMasterSource src)
        {
            dest.ID = src.ID;
            // An empty Guid becomes SourceID.None. Unlike the other direction, RepositoryID is
            // copied as is.
            dest.PID = src.PID == Guid.Empty ? SourceID.None : (SourceID)src.PID;
            dest.Title = src.Title;
            dest.Author = src.Author;
            dest.PublisherName = src.PublisherName;
            dest.PublisherLocation = src.PublisherLocation;
            dest.PublishDate = src.PublishDate;
            dest.CallNumber = src.CallNumber;
            dest.Comment = src.Comments;
            dest.RepositoryID = src.RepositoryID;
        }

        IDbMasterSource IDbMasterSourceManager.Get(SourceID id) => Get((int)id);

        IList<IDbMasterSource> IDbMasterSourceManager.GetAll() => GetAll().Cast<IDbMasterSource>().ToList();

        /// <summary>
        /// Rows that are not NextDbMasterSource, or are not valid, are ignored.
        /// </summary>
        public new void RemoveObject(IDbDataObject masterSource)
        {
            if (!(masterSource is NextDbMasterSource source) || !source.IsValid) return;
            // Citations are removed first through the citation manager, so each goes through that
            // manager's own removal. Only then are the master source's own linked rows and the row
            // itself deleted.
            foreach (IDbSource citation in Database.DbCitationManagerImpl.GetAssociatedSources(source))
                Database.DbCitationManagerImpl.RemoveObject(citation);
            FactOwner.RemoveAllLinked(source);
            base.RemoveObject(source);
        }

        /// <summary>
        /// The returned task is already complete. A null formatter falls back to
        /// SourceFormatInfo.Default.
        /// </summary>
        public Task<IDbUpdatableMasterSourceSortedList> GetSortedByTitle(FormatInfo formatter, bool ascending)
        {
            FormatInfo format = formatter ?? SourceFormatInfo.Default;
            return Task.FromResult<IDbUpdatableMasterSourceSortedList>(new DbMasterSourceSortedList(this, ms => FormatTitle(format, ms), ascending));
        }

        /// <summary>The master source's text in the format: the row is formatted as an unsaved Source with its data.</summary>
        internal static string FormatTitle(FormatInfo format, IDbMasterSource ms)
        {
            var data = new MasterSourceData();
            InitializeMasterSourceDataWithDbMasterSource(data, ms);
            // A null from Format becomes an empty string, so the sort always compares strings.
            return format.Format(null, new Source(data), null) ?? string.Empty;
        }

        /// <summary>
        /// Counts only media links on the master source table whose LinkID still names an existing
        /// master source. It returns null, not an empty list, when there are none.
        /// </summary>
        public IList<int> GetObjectIDsWhichContainsMedia(int mediaId)
        {
            var ids = NextDbLinks.Ids(Database, "SELECT DISTINCT LinkID FROM [MediaLink] WHERE MediaFileID = @p0 AND LinkTableID = @p1" +
                                                " AND LinkID IN (SELECT ID FROM [MasterSource]) ORDER BY LinkID",
                mediaId, Table.LinkTableID);
            return ids.Count == 0 ? null : ids;
        }

        /// <summary>
        /// Counts links on the citation table whose citation belongs to an existing master source.
        /// It also returns null when nothing matches.
        /// </summary>
        public IList<int> GetAssociatedSourceObjectIDsWhichContainsMedia(int mediaId)
        {
            var ids = NextDbLinks.Ids(Database, "SELECT DISTINCT LinkID FROM [MediaLink] WHERE MediaFileID = @p0 AND LinkTableID = @p1" +
                                                " AND LinkID IN (SELECT ID FROM [Source] WHERE MasterSourceID IN (SELECT ID FROM [MasterSource])) ORDER BY LinkID",
                mediaId, Database.DbCitationManagerImpl.Table.LinkTableID);
            return ids.Count == 0 ? null : ids;
        }

        /// <summary>The master sources kept in that repository, in id order.</summary>
        internal IList<IDbMasterSource> GetByRepository(int repositoryId)
        {
            // A non-positive repository id returns an empty list without querying.
            if (repositoryId <= 0) return new List<IDbMasterSource>();
            return Where("[RepositoryID] = @p0", repositoryId).Cast<IDbMasterSource>().ToList();
        }

        /// <summary>The citations of the master source and the media of it and of its citations.</summary>
        internal SourceCounts GetCounts(int masterSourceId)
        {
            // The handlers are attached before the first lookup, so a save made after any count is
            // cached clears it.
            FollowChanges();
            if (_counts.TryGetValue(masterSourceId, out SourceCounts counts)) return counts;
            // For example, master source 7 with one media link of its own and two citations,
            // carrying two and one media links, gives Sources 2, DirectMedia 1 and CitationMedia
            // 3.
            counts = new SourceCounts
            {
                Sources = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM [Source] WHERE MasterSourceID = @p0", masterSourceId)),
                DirectMedia = NextDbLinks.Count(Database.DbMediaLinkManagerImpl, masterSourceId, Table.LinkTableID),
                CitationMedia = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM [MediaLink] WHERE LinkTableID = @p1" +
                                                       " AND LinkID IN (SELECT ID FROM [Source] WHERE MasterSourceID = @p0)",
                    masterSourceId, Database.DbCitationManagerImpl.Table.LinkTableID)),
            };
            // Counts for non-positive ids are recomputed on every call.
            if (masterSourceId > 0) _counts[masterSourceId] = counts;
            return counts;
        }

        /// <summary>Forgets the kept counts whenever a citation or a media link changes.</summary>
        private void FollowChanges()
        {
            if (_countsFollowChanges) return;
            _countsFollowChanges = true;
            // The whole cache is cleared on any save, not just the entry for the affected master
            // source.
            Database.DbCitationManagerImpl.Saved += (s, e) => _counts.Clear();
            Database.DbMediaLinkManagerImpl.Saved += (s, e) => _counts.Clear();
        }

        /// <summary>The counts of one master source.</summary>
        internal struct SourceCounts
        {
            public int Sources;
            public int DirectMedia;
            /// <summary>
            /// These are media links on citations of the master source, counted apart from
            /// DirectMedia.
            /// </summary>
            public int CitationMedia;
        }
    }
}
