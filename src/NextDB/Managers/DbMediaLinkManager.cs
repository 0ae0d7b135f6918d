/*
 * Manages links between media files and the objects that own them; each link names its owner by
 * table id and row id and carries a FileOrder. Owner lookups return links ordered by FileOrder,
 * then ID. The deep lookup widens an owner into related owners (facts, families, citations)
 * through raw id queries and gathers the links of each. Adding a link returns any existing link
 * for the same owner and file, and a negative order appends. Sorted-list and count methods share
 * Narrow, which resolves each link's file through the media-file manager and applies its
 * PassesFilter, optionally keeping one link per file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;
using FTM.Data.NextDB.Sort;
using FTM.Shared;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The MediaLink table: [1] LinkID (owner), [2] LinkTableID (owner's table), [3] MediaFileID, [4] FileOrder.</summary>
    public class DbMediaLinkManager : DbDataManager<NextDbMediaLink>, IDbMediaLinkManager
    {
        public DbMediaLinkManager(FtmDatabaseNext database)
            : base(database, NextDbMediaLinkMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbMediaLink(this);

        public event EventHandler<DataEventArgs> MediaLinkSaved
        {
            add => Saved += value;
            remove => Saved -= value;
        }

        /// <summary>The links of the owner, in their order.</summary>
        internal List<NextDbMediaLink> GetLinksOf(IDbDataObject owner)
        {
            // A null or unsaved owner yields an empty list without a query.
            if (owner == null || owner.ID <= 0) return new List<NextDbMediaLink>();
            return LinksOf(NextDbOwnedRecord.TableIdOf(owner), owner.ID);
        }

        private List<NextDbMediaLink> LinksOf(int tableId, int ownerId)
        {
            // Ties on FileOrder are broken by ID, so the order is stable.
            return SelectOrdered("LinkTableID = @p0 AND LinkID = @p1", "FileOrder, ID", tableId, ownerId).Cast<NextDbMediaLink>().ToList();
        }

        /// <summary>The links of the media file.</summary>
        internal List<NextDbMediaLink> GetLinksOfMedia(int mediaFileId) => Where("MediaFileID = @p0", mediaFileId);

        /// <summary>The links of the owner and of the rows that belong to it (see the interface).</summary>
        internal List<NextDbMediaLink> GetDeepLinksOf(IDbDataObject owner)
        {
            var links = new List<NextDbMediaLink>();
            if (owner == null || owner.ID <= 0) return links;
            // Each related owner's links are appended in the owner order DeepOwners returns.
            foreach (var row in DeepOwners(NextDbOwnedRecord.TableIdOf(owner), owner.ID))
                links.AddRange(LinksOf(row.Key, row.Value));
            return links;
        }

        /// <summary>The owner (table, id) followed by its facts, families, their facts, and the citations of all those facts or of a source.</summary>
        private List<KeyValuePair<int, int>> DeepOwners(int tableId, int id)
        {
            // citation is the source table's link id; in this table sources stand for citations.
            int person = NextDbPersonMetaData.Table.LinkTableID, fact = NextDbFactMetaData.Table.LinkTableID;
            int relationship = NextDbRelationshipMetaData.Table.LinkTableID, citation = NextDbSourceMetaData.Table.LinkTableID;
            var owners = new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(tableId, id) };
            var facts = new List<int>();
            // A fact owner is its own only fact.
            if (tableId == fact) facts.Add(id);
            if (tableId == person || tableId == relationship) facts.AddRange(FactsOf(tableId, id));
            if (tableId == person)
            {
                string rel = NextDbRelationshipMetaData.Table.TableName;
                // Every family in which the person is either partner is added with its facts; @p0
                // appears twice but takes the one argument.
                foreach (int relId in Ids("SELECT ID FROM [" + rel + "] WHERE Person1ID = @p0 OR Person2ID = @p0", id))
                {
                    owners.Add(new KeyValuePair<int, int>(relationship, relId));
                    facts.AddRange(FactsOf(relationship, relId));
                }
            }
            foreach (int factId in facts)
                if (tableId != fact) owners.Add(new KeyValuePair<int, int>(fact, factId));
            string sourceLinks = NextDbSourceLinkMetaData.Table.TableName;
            // Each fact's citations are found through the source-link table rows that point at
            // that fact.
            foreach (int factId in facts)
                foreach (int citationId in Ids("SELECT SourceID FROM [" + sourceLinks + "] WHERE LinkTableID = @p0 AND LinkID = @p1", fact, factId))
                    owners.Add(new KeyValuePair<int, int>(citation, citationId));
            // A master source widens to every source row that names it.
            if (tableId == NextDbMasterSourceMetaData.Table.LinkTableID)
                foreach (int citationId in Ids("SELECT ID FROM [" + NextDbSourceMetaData.Table.TableName + "] WHERE MasterSourceID = @p0", id))
                    owners.Add(new KeyValuePair<int, int>(citation, citationId));
            // KeyValuePair compares by value, so a citation cited by two facts appears once;
            // person 7 with fact 20 and family 3 with fact 30, where fact 20 cites source 9,
            // yields person 7, family 3, facts 20 and 30, citation 9.
            return owners.Distinct().ToList();
        }

        private List<int> FactsOf(int tableId, int id)
        {
            return Ids("SELECT ID FROM [" + NextDbFactMetaData.Table.TableName + "] WHERE LinkTableID = @p0 AND LinkID = @p1", tableId, id);
        }

        private List<int> Ids(string sql, params object[] args) => NextDbLinks.Ids(Database, sql, args);

        public IDbMediaLink AddMediaFile(IDbDataObject owner, IDbMediaFile media, int fileOrder)
        {
            // Null arguments return null and save nothing.
            if (owner == null || media == null) return null;
            var links = GetLinksOf(owner);
            var existing = links.FirstOrDefault(l => l.MediaFileID == media.ID);
            // An existing link is returned as it is and fileOrder is ignored.
            if (existing != null) return existing;
            NextDbMediaLink link = Create();
            link.SetOwner(owner);
            link.MediaFileID = media.ID;
            // A negative order becomes one past the highest existing order, or 0 when there are
            // none; orders 0 and 2 give 3.
            link.FileOrder = fileOrder >= 0 ? fileOrder : links.Select(l => l.FileOrder + 1).DefaultIfEmpty(0).Max();
            link.Save();
            return link;
        }

        public void RemoveMediaFile(IDbDataObject owner, IDbMediaFile media)
        {
            if (owner == null || media == null) return;
            // Every link between this owner and file is removed; ToList snapshots them before
            // removal.
            foreach (var link in GetLinksOf(owner).Where(l => l.MediaFileID == media.ID).ToList())
                RemoveObject(link);
        }

        public IDbMediaLink GetMediaLink(int mediaFileId, IDbDataObject owner)
        {
            // A null or unsaved owner gives null.
            return GetLinksOf(owner).FirstOrDefault(l => l.MediaFileID == mediaFileId);
        }

        private IEnumerable<T> Owners<T>(IDbMediaFile media, int tableId) where T : class
        {
            if (media == null) return new List<T>();
            // Links whose owner does not resolve to type T are dropped, and repeated owners are
            // collapsed.
            return Where("MediaFileID = @p0 AND LinkTableID = @p1", media.ID, tableId)
                .Select(l => l.LinkedDataObject as T)
                .Where(o => o != null)
                .Distinct()
                .ToList();
        }

        public IEnumerable<IDbPerson> GetAssociatedPeople(IDbMediaFile media) => Owners<IDbPerson>(media, NextDbPersonMetaData.Table.LinkTableID);

        public IEnumerable<IDbPerson> GetAllAssociatedPeople(IDbMediaFile media, bool includeFamilies)
        {
            var people = new List<IDbPerson>(GetAssociatedPeople(media));
            var families = new List<IDbRelationship>();
            // With families, people come from their own links, from linked facts they own, and as
            // both partners of linked families or families owning linked facts.
            if (includeFamilies) families.AddRange(Owners<IDbRelationship>(media, NextDbRelationshipMetaData.Table.LinkTableID));
            foreach (var fact in Owners<IDbFact>(media, NextDbFactMetaData.Table.LinkTableID))
            {
                var owner = fact.LinkedDataObject;
                if (owner is IDbPerson person) people.Add(person);
                else if (includeFamilies && owner is IDbRelationship family) families.Add(family);
            }
            foreach (var family in families)
            {
                // A partner id with no person row gives null here, filtered out below.
                people.Add(Database.DbPersonManagerImpl.Get(family.Person1ID));
                people.Add(Database.DbPersonManagerImpl.Get(family.Person2ID));
            }
            return people.Where(p => p != null).Distinct().ToList();
        }

        public IEnumerable<IDbSource> GetAssociatedSources(IDbMediaFile media) => Owners<IDbSource>(media, NextDbSourceMetaData.Table.LinkTableID);

        /// <summary>The links, with their media passing the filter, one per media file when distinct.</summary>
        private IEnumerable<IDbMediaLink> Narrow(IEnumerable<NextDbMediaLink> links, MediaFileFilter filter, bool includePrivate, bool distinct)
        {
            var media = Database.DbMediaFileManagerImpl;
            // A link is dropped when its file no longer exists or fails the filter.
            var result = links.Where(l => media.Get(l.MediaFileID) is NextDbMediaFile m && DbMediaFileManager.PassesFilter(m, filter, includePrivate));
            // With distinct, the first link per file in input order is kept.
            if (distinct) result = result.GroupBy(l => l.MediaFileID).Select(g => g.First());
            return result.Cast<IDbMediaLink>().ToList();
        }

        private Task<IDbUpdatableMediaLinkSortedList> SortedList(Func<IEnumerable<IDbMediaLink>> query, MediaFileSortOrder sortOrder, CancellationToken ct, bool deep)
        {
            // Cancellation is checked once here; the token is not passed on to the list.
            if (ct.IsCancellationRequested) return Task.FromCanceled<IDbUpdatableMediaLinkSortedList>(ct);
            var media = Database.DbMediaFileManagerImpl;
            var watched = new List<DbDataManager> { media };
            // Deep lists also watch the fact, relationship and citation-link managers; shallow
            // lists watch only the media-file manager.
            if (deep) watched.AddRange(new DbDataManager[] { Database.DbFactManagerImpl, Database.DbRelationshipManagerImpl, Database.DbCitationLinkManagerImpl });
            // Links are sorted by their resolved media file, and folders never sort first.
            IDbUpdatableMediaLinkSortedList list = new DbMediaLinkSortedList(query, l => media.Get(l.MediaFileID), new MediaFileComparer(sortOrder, false), this, watched.ToArray());
            return Task.FromResult(list);
        }

        public Task<IDbUpdatableMediaLinkSortedList> GetSortedAllMediaLinksForObject(MediaFileSortOrder sortOrder, IDbDataObject owner, CancellationToken ct, MediaFileFilter filter, bool includePrivate, bool deep, bool distinct)
        {
            return SortedList(() => Narrow(deep ? GetDeepLinksOf(owner) : GetLinksOf(owner), filter, includePrivate, distinct), sortOrder, ct, deep);
        }

        public Task<IDbUpdatableMediaLinkSortedList> GetSortedForSpecificObjectBySortOrder(MediaFileSortOrder sortOrder, CancellationToken ct, IDbDataObject owner, MediaFileFilter filter, bool includePrivate, bool distinct)
        {
            return SortedList(() => Narrow(GetLinksOf(owner), filter, includePrivate, distinct), sortOrder, ct, false);
        }

        public Task<long> GetCountOfAllMediaLinksForObject(IDbDataObject owner, MediaFileFilter filter, bool includePrivate, bool deep, bool distinct, CancellationToken ct)
        {
            if (ct.IsCancellationRequested) return Task.FromCanceled<long>(ct);
            // The whole Narrow pass runs synchronously before the completed task is returned.
            return Task.FromResult((long)Narrow(deep ? GetDeepLinksOf(owner) : GetLinksOf(owner), filter, includePrivate, distinct).Count());
        }

        public Task<long> GetCountForSpecificObject(IDbDataObject owner, MediaFileFilter filter, bool includePrivate, bool distinct, CancellationToken ct)
        {
            if (ct.IsCancellationRequested) return Task.FromCanceled<long>(ct);
            return Task.FromResult((long)Narrow(GetLinksOf(owner), filter, includePrivate, distinct).Count());
        }

        public Task<IDbMediaLinkSortedByOwnerList> GetLinksForMediaSortedByOwnerStringRepresentation(int mediaFileId, string personNameFormat, CancellationToken ct)
        {
            if (ct.IsCancellationRequested) return Task.FromCanceled<IDbMediaLinkSortedByOwnerList>(ct);
            IDbMediaLinkSortedByOwnerList list = new DbMediaLinkSortedByOwnerList(this, mediaFileId, personNameFormat);
            return Task.FromResult(list);
        }
    }
}
