/*
 * Manages the Source table, whose rows are citations, and converts between a row and a
 * CitationData value in both directions. Lookups go through the base class's Where with
 * @p-numbered values, or through NextDbLinks.Ids against the WebLink table. FindCitation narrows
 * the candidates by master source in SQL, then matches text, PID and master title in memory.
 * Removing a citation first removes its citation links, then its linked items, then the row
 * itself.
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
    /// The Source table (citations). A citation's data maps to the row as Location = PageNumber,
    /// CitationText = Comment, Url = Url, MasterSourceID = MasterSourceID, PID = PID.
    /// </summary>
    public class DbCitationManager : DbDataManager<NextDbSource>, IDbCitationManager
    {
        public DbCitationManager(FtmDatabaseNext database)
            : base(database, NextDbSourceMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbSource(this);

        public event EventHandler<DataEventArgs> CitationSaved
        {
            add => Saved += value;
            remove => Saved -= value;
        }

        public int SourceCount => Count;

        public IDbSource CreateSource() => Create();

        /// <summary>
        /// With a null src the row is saved unchanged. Otherwise the fields are copied and then
        /// saved in one step.
        /// </summary>
        public void InitializeDbSourceWithCitationData(IDbSource dest, CitationData src)
        {
            if (src != null)
            {
                // The PID is copied only when it is valid and its text parses as a Guid; otherwise
                // the row keeps its current PID.
                if (src.PID.IsValid && Guid.TryParse(src.PID.ToString(), out Guid pid)) dest.PID = pid;
                // Zero and negative ids both become 0, meaning no master source; for example, -3
                // is stored as 0.
                dest.MasterSourceID = src.MasterSourceID > 0 ? src.MasterSourceID : 0;
                dest.PageNumber = src.Location;
                dest.Comment = src.CitationText;
                dest.Url = src.Url;
            }
            dest.Save();
        }

        /// <summary>Copies the row into the data and returns the data.</summary>
        public static CitationData InitializeCitationDataWithDbSource(CitationData dest, IDbSource src)
        {
            return InitializeCitationDataWithDbSource(dest, src, src.Url);
        }

        /// <summary>Copies the row into the data with another web address (such as one of the citation's web links) and returns the data.</summary>
        public static CitationData InitializeCitationDataWithDbSource(CitationData dest, IDbSource src, string url)
        {
            // An empty Guid becomes SourceID.None; any other Guid is cast to a SourceID.
            dest.PID = src.PID == Guid.Empty ? SourceID.None : (SourceID)src.PID;
            dest.MasterSourceID = src.MasterSourceID;
            dest.Location = src.PageNumber;
            dest.CitationText = src.Comment;
            dest.Url = url;
            return dest;
        }

        IDbSource IDbCitationManager.Get(int id) => Get(id);

        IList<IDbSource> IDbCitationManager.GetAll() => GetAll().Cast<IDbSource>().ToList();

        public IEnumerable<IDbSource> EnumerateAllObjects() => GetAll().Cast<IDbSource>();

        public IList<IDbSource> GetAssociatedSources(IDbMasterSource masterSource)
        {
            // A null master source or one with no id yet (0 or less) gives an empty list, and no
            // query runs.
            if (masterSource == null || masterSource.ID <= 0) return new List<IDbSource>();
            return Where("[MasterSourceID] = @p0", masterSource.ID).Cast<IDbSource>().ToList();
        }

        /// <summary>
        /// Citations whose ID appears in no SourceLink row, read into a list when the method is
        /// called.
        /// </summary>
        public IEnumerable<IDbSource> GetUnlinkedSources(SourceListFilterType filterType) =>
            Where("ID NOT IN (SELECT SourceID FROM [SourceLink])").Cast<IDbSource>().ToList();

        /// <summary>
        /// The LinkID of the WebLink row with that id, provided the row belongs to this table (its
        /// LinkTableID matches) and the linked citation row still exists.
        /// </summary>
        public IEnumerable<int> GetCitationIdByWebLinkId(int webLinkId) =>
            NextDbLinks.Ids(Database, "SELECT LinkID FROM [WebLink] WHERE ID = @p0 AND LinkTableID = @p1 AND LinkID IN (SELECT ID FROM [Source])",
                webLinkId, Table.LinkTableID);

        public int FindCitation(string pid, string citationText, string location, string url, string masterSourceText,
            string masterSourcePid, int? masterSourceId, FormatInfo masterSourceFormat)
        {
            List<NextDbSource> candidates;
            // A nullable id above 0 selects rows with that master source. A null or non-positive
            // id with a master title selects every row that has a master source, and with neither
            // selects rows without one. Lifted comparison makes null > 0 false.
            if (masterSourceId > 0)
                candidates = Where("[MasterSourceID] = @p0", masterSourceId.Value);
            else if (masterSourceText != null)
                candidates = Where("[MasterSourceID] > 0");
            else
                candidates = Where("[MasterSourceID] <= 0 OR [MasterSourceID] IS NULL");

            // With no format supplied, master titles are compared in SourceFormatInfo.Default.
            FormatInfo format = masterSourceFormat ?? SourceFormatInfo.Default;
            foreach (NextDbSource candidate in candidates)
            {
                // Texts compare ordinally after null is treated as empty, so a null location
                // matches a row whose PageNumber is "" or null, while "p. 5" does not match "P.
                // 5".
                if (!SameText(candidate.PageNumber, location) || !SameText(candidate.Comment, citationText) || !SameText(candidate.Url, url))
                    continue;
                // A null pid matches any PID. Otherwise the row's PID, written as SourceID writes
                // it, must equal pid ignoring case.
                if (pid != null && !string.Equals(PidText(candidate.PID), pid, StringComparison.OrdinalIgnoreCase))
                    continue;
                // The master source itself is checked only when the search went by title rather
                // than by id. For example, a title of "1900 Census" requires the candidate's
                // master, formatted with the format above, to read exactly "1900 Census", and its
                // PID to match when one is given.
                if (!(masterSourceId > 0) && masterSourceText != null)
                {
                    IDbMasterSource master = candidate.MasterSource;
                    if (master == null || DbMasterSourceManager.FormatTitle(format, master) != masterSourceText)
                        continue;
                    if (masterSourcePid != null && !string.Equals(PidText(master.PID), masterSourcePid, StringComparison.OrdinalIgnoreCase))
                        continue;
                }
                // The first candidate that passes every check wins; 0 means no citation matched.
                return candidate.ID;
            }
            return 0;
        }

        public Task<IDbCitationsTextSortedList> CreatePrepareCitationSortedList(IDictionary<int, string> preparedData)
        {
            // The dictionary is copied before the background task starts, so later changes by the
            // caller do not reach the sorted list. A null dictionary gives an empty list.
            var snapshot = new Dictionary<int, string>(preparedData ?? new Dictionary<int, string>());
            return Task.Run(() => (IDbCitationsTextSortedList)new DbCitationsTextSortedList(snapshot));
        }

        /// <summary>
        /// This hides the base method rather than overriding it, so a call made through a
        /// base-class reference runs only the base removal.
        /// </summary>
        public new void RemoveObject(IDbDataObject citation)
        {
            // Anything that is not a valid NextDbSource is ignored. The citation links are deleted
            // first, then the items linked to the citation through FactOwner, and the row last.
            if (!(citation is NextDbSource source) || !source.IsValid) return;
            foreach (IDbSourceLink link in Database.DbCitationLinkManagerImpl.GetLinksOfCitation(source.ID))
                Database.DbCitationLinkManagerImpl.RemoveObject(link);
            FactOwner.RemoveAllLinked(source);
            base.RemoveObject(source);
        }

        /// <summary>A PID as SourceID.ToString writes it ("0" for none).</summary>
        private static string PidText(Guid pid) => (pid == Guid.Empty ? SourceID.None : (SourceID)pid).ToString();

        /// <summary>
        /// Ordinal, case-sensitive equality in which null and "" count as the same text.
        /// </summary>
        private static bool SameText(string a, string b) => string.Equals(a ?? string.Empty, b ?? string.Empty, StringComparison.Ordinal);
    }
}
