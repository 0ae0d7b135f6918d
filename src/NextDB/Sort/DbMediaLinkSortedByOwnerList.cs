/*
 * Lists the links of one media file with each owner's display title, sorted by title. Rows are
 * rebuilt lazily: construction and every Saved event of the link manager set a stale flag, and the
 * Rows accessor rebuilds before returning. Count, GetDataByIndex and the Find methods therefore
 * see rows rebuilt after the latest link save. Update forces a rebuild even without a save, and
 * Dispose unsubscribes from the event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;
using FTM.Data.NextDB.Objects;

namespace FTM.Data.NextDB.Sort
{
    /// <summary>
    /// The links of one media file with their owners' titles: people in the name format ("R":
    /// surname first), families as the partners' names, citations by footnote (else their source's
    /// title), sources by title. Follows the saves of the links; Update reads the titles again.
    /// </summary>
    internal sealed class DbMediaLinkSortedByOwnerList : IDbMediaLinkSortedByOwnerList
    {
        private readonly DbMediaLinkManager _links;
        private readonly int _mediaFileId;
        private readonly string _personNameFormat;
        private List<DbMediaLinkOwnerData> _rows = new List<DbMediaLinkOwnerData>();
        /// <summary>
        /// Starts true so that the constructor's Refresh builds the first rows.
        /// </summary>
        private bool _stale = true;
        private bool _disposed;

        public DbMediaLinkSortedByOwnerList(DbMediaLinkManager links, int mediaFileId, string personNameFormat)
        {
            _links = links;
            _mediaFileId = mediaFileId;
            _personNameFormat = personNameFormat;
            // The handler keeps this list reachable from the manager until Dispose removes it.
            _links.Saved += OnLinkSaved;
            Refresh();
        }

        /// <summary>
        /// Only marks the rows stale; the rebuild waits for the next read, so several saves in a
        /// row cost one rebuild.
        /// </summary>
        private void OnLinkSaved(object sender, DataEventArgs e) => _stale = true;

        private FtmDatabaseNext Database => _links.Database;

        private List<DbMediaLinkOwnerData> Rows
        {
            get
            {
                Refresh();
                return _rows;
            }
        }

        private void Refresh()
        {
            if (!_stale) return;
            // Null titles sort as empty. Titles equal apart from case fall back to owner table,
            // owner id, fact id and link id, so the order is deterministic.
            _rows = _links.GetLinksOfMedia(_mediaFileId)
                .Select(Row)
                .OrderBy(r => r.Title ?? string.Empty, StringComparer.CurrentCultureIgnoreCase)
                .ThenBy(r => r.OwnerTableId).ThenBy(r => r.OwnerId).ThenBy(r => r.FactId).ThenBy(r => r.MediaLinkId)
                .ToList();
            _stale = false;
        }

        private DbMediaLinkOwnerData Row(NextDbMediaLink link)
        {
            int ownerTable = link.TableId, ownerId = link.LinkId, factId = 0;
            // A link on a fact is listed under the fact's owner: factId keeps the fact's id, and
            // the owner table and id come from the fact's own link. For example, a photo on a
            // birth fact of person 12 gives ownerId 12 and the person table. If the linked object
            // is not an IDbLinkObject, the fact stays the owner.
            if (ownerTable == NextDbFactMetaData.Table.LinkTableID && link.LinkedDataObject is IDbLinkObject fact)
            {
                factId = link.LinkId;
                ownerTable = fact.TableId;
                ownerId = fact.LinkId;
            }
            var owner = NextDbLinks.Owner(Database, ownerId, ownerTable);
            // Sex is filled only for person owners and is null otherwise.
            string sex = (owner as IDbPerson)?.Sex;
            return new DbMediaLinkOwnerData(link.ID, link.MediaFileID, ownerId, ownerTable, factId, TitleOf(owner), sex);
        }

        private string TitleOf(IDbDataObject owner)
        {
            switch (owner)
            {
                case IDbPerson person:
                    return _personNameFormat == "R" ? person.FullNameReversed : person.FullName;
                case IDbRelationship family:
                    // A family's title is its partners' titles in the same name format, joined
                    // with " & ". A missing partner is skipped, so a family with one partner gives
                    // one name and one with none gives an empty string.
                    var names = new[] { family.Person1ID, family.Person2ID }
                        .Select(id => Database.DbPersonManagerImpl.Get(id))
                        .Where(p => p != null)
                        .Select(p => TitleOf(p));
                    return string.Join(" & ", names);
                case IDbSource citation:
                    // An empty footnote falls back to the master source's title, or null when the
                    // citation has no master source.
                    return string.IsNullOrEmpty(citation.Footnote) ? citation.MasterSource?.Title : citation.Footnote;
                case IDbMasterSource source:
                    return source.Title;
                default:
                    // Any other owner type, or a missing owner, gets an empty title.
                    return string.Empty;
            }
        }

        public int Count => Rows.Count;

        public DbMediaLinkOwnerData? GetDataByIndex(int index)
        {
            var rows = Rows;
            // An out-of-range index returns null instead of throwing.
            return index >= 0 && index < rows.Count ? rows[index] : (DbMediaLinkOwnerData?)null;
        }

        public Task Update()
        {
            _stale = true;
            Refresh();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns -1 when no row matches.
        /// </summary>
        private int FindFirst(Func<DbMediaLinkOwnerData, bool> match) => Rows.FindIndex(r => match(r));

        /// <summary>
        /// A factId of 0 matches the first row whose link is not on a fact.
        /// </summary>
        public int FindFirstFactIndex(int factId) => FindFirst(r => r.FactId == factId);

        public int FindFirstCitationIndex(int citationId) =>
            FindFirst(r => r.OwnerTableId == NextDbSourceMetaData.Table.LinkTableID && r.OwnerId == citationId);

        public int FindFirstPersonIndex(int personId) =>
            FindFirst(r => r.OwnerTableId == NextDbPersonMetaData.Table.LinkTableID && r.OwnerId == personId);

        public int FindIndex(int ownerId, int ownerTableId, int factId) =>
            FindFirst(r => r.OwnerId == ownerId && r.OwnerTableId == ownerTableId && r.FactId == factId);

        public void Dispose()
        {
            // A second call does nothing. Reads after Dispose still work but no longer track link
            // saves.
            if (_disposed) return;
            _disposed = true;
            _links.Saved -= OnLinkSaved;
        }
    }
}
