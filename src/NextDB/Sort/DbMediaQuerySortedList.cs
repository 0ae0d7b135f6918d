using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;
using FTM.Shared;
using FTM.Shared.SortedList;

namespace FTM.Data.NextDB.Sort
{
    /// <summary>
    /// A live list of the rows a query selects (media files, or media links), in the order of
    /// their media files. A save in any of the watched tables makes the list stale, and the next
    /// read runs the query again; the filter of ids is kept across reads.
    /// </summary>
    internal abstract class DbMediaQuerySortedList<TItem> : IUpdatableSortedList<TItem> where TItem : class, IDbDataObject
    {
        private readonly Func<IEnumerable<TItem>> _query;
        private readonly Func<TItem, IDbMediaFile> _mediaOf;
        private readonly IComparer<IDbMediaFile> _comparer;
        private readonly DbDataManager[] _watched;
        private readonly object _lock = new object();
        private List<TItem> _all = new List<TItem>();
        private List<TItem> _shown = new List<TItem>();
        private Dictionary<int, int> _positions = new Dictionary<int, int>();
        private HashSet<int> _filter;
        private FilterMode _filterMode = FilterMode.None;
        private bool _stale = true;
        private bool _disposed;

        /// <param name="query">The rows of the list, in any order.</param>
        /// <param name="mediaOf">The media file of a row (rows without one are left out).</param>
        /// <param name="comparer">The order of the media files.</param>
        /// <param name="watched">The managers whose saves change what the query gives.</param>
        protected DbMediaQuerySortedList(Func<IEnumerable<TItem>> query, Func<TItem, IDbMediaFile> mediaOf, IComparer<IDbMediaFile> comparer, params DbDataManager[] watched)
        {
            _query = query;
            _mediaOf = mediaOf;
            _comparer = comparer;
            _watched = watched;
            foreach (var manager in _watched) manager.Saved += OnSaved;
            Refresh();
        }

        private void OnSaved(object sender, DataEventArgs e) => _stale = true;

        /// <summary>Runs the query again when a save made the list stale.</summary>
        private void Refresh()
        {
            lock (_lock)
            {
                if (!_stale) return;
                _all = _query()
                    .Select(item => new KeyValuePair<TItem, IDbMediaFile>(item, _mediaOf(item)))
                    .Where(p => p.Value != null)
                    .OrderBy(p => p.Value, _comparer)
                    .ThenBy(p => p.Key.ID)
                    .Select(p => p.Key)
                    .ToList();
                _stale = false;
                ApplyFilter();
            }
        }

        private void ApplyFilter()
        {
            _shown = _all.Where(i => SortedListFilter.Passes(_filterMode, _filter, i.ID)).ToList();
            _positions = new Dictionary<int, int>();
            for (int i = 0; i < _shown.Count; i++) _positions[_shown[i].ID] = i;
        }

        private List<TItem> Shown
        {
            get
            {
                Refresh();
                return _shown;
            }
        }

        public TItem this[int index]
        {
            get
            {
                var shown = Shown;
                return index >= 0 && index < shown.Count ? shown[index] : null;
            }
        }

        public int Count => Shown.Count;

        public bool Contains(int itemId) => IndexOf(itemId) >= 0;

        public int IndexOf(int itemId)
        {
            lock (_lock)
            {
                Refresh();
                return _positions.TryGetValue(itemId, out int position) ? position : -1;
            }
        }

        public int GetObjectIdByIndex(int index) => this[index]?.ID ?? 0;

        public IList<int> GetOrderedIDs() => Shown.Select(i => i.ID).ToList();

        public Task Update()
        {
            _stale = true;
            Refresh();
            return Task.CompletedTask;
        }

        public void UpdateRecord(long recordID) => _stale = true;

        public IList<int> GetFilteredIds() => GetOrderedIDs();

        public Task SetFilteredIds(IList<int> filteredIds, FilterMode filterMode, bool emptyIdsListResetsFilter)
        {
            lock (_lock)
            {
                Refresh();
                _filter = SortedListFilter.Set(ref _filterMode, _filter, _shown.Select(i => i.ID), filteredIds, filterMode, emptyIdsListResetsFilter);
                ApplyFilter();
            }
            return Task.CompletedTask;
        }

        public FilterMode FilterMode => _filterMode;

        public bool HasImages => Shown.Any(i => IsImage(_mediaOf(i)));

        public bool HasTaps => Shown.Any(i => _mediaOf(i) is IDbMediaFile m && !m.IsFolder && !IsImage(m));

        private static bool IsImage(IDbMediaFile media) => media != null && !media.IsFolder && ImageUtils.IsImage(media.FileName);

        private bool Matches(TItem item, string searchedText)
        {
            var media = _mediaOf(item);
            if (media == null || string.IsNullOrEmpty(searchedText)) return false;
            return MediaFileComparer.TitleOf(media).IndexOf(searchedText, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        public int FindFirstIndex(string searchedText) => FindNextIndex(searchedText, -1);

        public int FindNextIndex(string searchedText, int index)
        {
            var shown = Shown;
            for (int i = Math.Max(index + 1, 0); i < shown.Count; i++)
                if (Matches(shown[i], searchedText)) return i;
            return -1;
        }

        public int FindPrevIndex(string searchedText, int index)
        {
            var shown = Shown;
            for (int i = Math.Min(index - 1, shown.Count - 1); i >= 0; i--)
                if (Matches(shown[i], searchedText)) return i;
            return -1;
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            foreach (var manager in _watched) manager.Saved -= OnSaved;
        }
    }

    /// <summary>A live sorted list of media files.</summary>
    internal sealed class DbMediaSortedList : DbMediaQuerySortedList<IDbMediaFile>, IDbUpdatableMediaSortedList
    {
        public DbMediaSortedList(Func<IEnumerable<IDbMediaFile>> query, IComparer<IDbMediaFile> comparer, params DbDataManager[] watched)
            : base(query, m => m, comparer, watched)
        {
        }
    }

    /// <summary>A live list of media links, sorted by their media files.</summary>
    internal sealed class DbMediaLinkSortedList : DbMediaQuerySortedList<IDbMediaLink>, IDbUpdatableMediaLinkSortedList
    {
        public DbMediaLinkSortedList(Func<IEnumerable<IDbMediaLink>> query, Func<IDbMediaLink, IDbMediaFile> mediaOf, IComparer<IDbMediaFile> comparer, params DbDataManager[] watched)
            : base(query, mediaOf, comparer, watched)
        {
        }
    }
}
