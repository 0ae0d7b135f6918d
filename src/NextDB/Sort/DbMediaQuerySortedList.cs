using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;
using FTM.Shared;

namespace FTM.Data.NextDB.Sort
{
    /// <summary>
    /// A live list of the rows a query selects (media files, or media links), in the order of
    /// their media files. A save in the rows' table or in any of the watched tables makes the
    /// list stale, and the next read runs the query again; the filter of ids is kept across reads.
    /// </summary>
    internal abstract class DbMediaQuerySortedList<TItem> : DbSortedList<TItem> where TItem : class, IDbDataObject
    {
        private readonly Func<IEnumerable<TItem>> _query;
        private readonly Func<TItem, IDbMediaFile> _mediaOf;
        private readonly IComparer<IDbMediaFile> _comparer;
        private Dictionary<int, KeyValuePair<TItem, IDbMediaFile>> _rows = new Dictionary<int, KeyValuePair<TItem, IDbMediaFile>>();

        /// <param name="query">The rows of the list, in any order.</param>
        /// <param name="mediaOf">The media file of a row (rows without one are left out).</param>
        /// <param name="comparer">The order of the media files.</param>
        /// <param name="manager">The manager of the rows.</param>
        /// <param name="alsoWatched">The other managers whose saves change what the query gives.</param>
        protected DbMediaQuerySortedList(Func<IEnumerable<TItem>> query, Func<TItem, IDbMediaFile> mediaOf, IComparer<IDbMediaFile> comparer,
            DbDataManager manager, params DbDataManager[] alsoWatched)
            : base(manager, alsoWatched)
        {
            _query = query;
            _mediaOf = mediaOf;
            _comparer = comparer;
        }

        protected override IList<int> LoadKeys()
        {
            var rows = _query()
                .Select(item => new KeyValuePair<TItem, IDbMediaFile>(item, _mediaOf(item)))
                .Where(p => p.Value != null)
                .OrderBy(p => p.Value, _comparer)
                .ThenBy(p => p.Key.ID)
                .ToList();
            var byId = new Dictionary<int, KeyValuePair<TItem, IDbMediaFile>>();
            foreach (var row in rows) byId[row.Key.ID] = row;
            _rows = byId;
            return rows.Select(p => p.Key.ID).ToList();
        }

        protected override TItem ItemOfKey(int key) => _rows.TryGetValue(key, out var row) ? row.Key : base.ItemOfKey(key);

        private IDbMediaFile MediaOfKey(int key) => _rows.TryGetValue(key, out var row) ? row.Value : null;

        public bool HasImages => VisibleKeys().Any(k => IsImage(MediaOfKey(k)));

        public bool HasTaps => VisibleKeys().Any(k => MediaOfKey(k) is IDbMediaFile m && !m.IsFolder && !IsImage(m));

        private static bool IsImage(IDbMediaFile media) => media != null && !media.IsFolder && ImageUtils.IsImage(media.FileName);

        private bool Matches(int key, string searchedText)
        {
            var media = MediaOfKey(key);
            if (media == null || string.IsNullOrEmpty(searchedText)) return false;
            return MediaFileComparer.TitleOf(media).IndexOf(searchedText, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        public int FindFirstIndex(string searchedText) => FindNextIndex(searchedText, -1);

        public int FindNextIndex(string searchedText, int index)
        {
            var keys = VisibleKeys();
            return SortedListSearch.Find(keys.Count, index, 1, i => Matches(keys[i], searchedText));
        }

        public int FindPrevIndex(string searchedText, int index)
        {
            var keys = VisibleKeys();
            return SortedListSearch.Find(keys.Count, index, -1, i => Matches(keys[i], searchedText));
        }
    }

    /// <summary>A live sorted list of media files.</summary>
    internal sealed class DbMediaSortedList : DbMediaQuerySortedList<IDbMediaFile>, IDbUpdatableMediaSortedList
    {
        public DbMediaSortedList(Func<IEnumerable<IDbMediaFile>> query, IComparer<IDbMediaFile> comparer, DbDataManager manager, params DbDataManager[] alsoWatched)
            : base(query, m => m, comparer, manager, alsoWatched)
        {
        }
    }

    /// <summary>A live list of media links, sorted by their media files.</summary>
    internal sealed class DbMediaLinkSortedList : DbMediaQuerySortedList<IDbMediaLink>, IDbUpdatableMediaLinkSortedList
    {
        public DbMediaLinkSortedList(Func<IEnumerable<IDbMediaLink>> query, Func<IDbMediaLink, IDbMediaFile> mediaOf, IComparer<IDbMediaFile> comparer,
            DbDataManager manager, params DbDataManager[] alsoWatched)
            : base(query, mediaOf, comparer, manager, alsoWatched)
        {
        }
    }
}
