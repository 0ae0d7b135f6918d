using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;
using FTM.Shared.SortedList;

namespace FTM.Data.NextDB.Sort
{
    /// <summary>
    /// A live sorted list over the rows of a table, for any table: it holds the rows' keys in
    /// order (a key is the row id unless a derived list says otherwise), and when a row of a
    /// watched table is saved it reads and sorts the rows again on the next read. The filter keeps
    /// a set of ids (Include or Exclude) and applies to the sorted keys.
    /// </summary>
    public abstract class DbSortedList<T> : IUpdatableSortedList<T> where T : class
    {
        private readonly object _lock = new object();
        private readonly DbDataManager _manager;
        private readonly DbDataManager[] _watched;
        private List<int> _keys = new List<int>();
        private List<int> _visible = new List<int>();
        private Dictionary<int, int> _positions = new Dictionary<int, int>();
        private HashSet<int> _filter;
        private FilterMode _filterMode = FilterMode.None;
        private bool _dirty = true;
        private bool _disposed;

        /// <summary>For a derived list that overrides LoadKeys.</summary>
        protected DbSortedList(DbDataManager manager, params DbDataManager[] alsoWatched)
        {
            _manager = manager ?? throw new ArgumentNullException(nameof(manager));
            _watched = new[] { manager }.Concat(alsoWatched ?? new DbDataManager[0]).Where(m => m != null).Distinct().ToArray();
            foreach (var watched in _watched) watched.Saved += OnSaved;
        }

        protected DbDataManager Manager => _manager;

        /// <summary>The keys of every row, sorted.</summary>
        protected abstract IList<int> LoadKeys();

        /// <summary>The id of the row that a key stands for.</summary>
        protected virtual int IdOfKey(int key) => key;

        /// <summary>The key of the row with that id (for IndexOf and Contains), or null when the list has none.</summary>
        protected virtual int? KeyOfId(int id) => id;

        protected virtual T ItemOfKey(int key) => _manager.GetDataObject(IdOfKey(key)) as T;

        public T this[int index]
        {
            get
            {
                int key;
                lock (_lock)
                {
                    Ensure();
                    key = _visible[index];
                }
                return ItemOfKey(key);
            }
        }

        public int Count
        {
            get
            {
                lock (_lock)
                {
                    Ensure();
                    return _visible.Count;
                }
            }
        }

        public bool Contains(int id) => IndexOf(id) >= 0;

        public int IndexOf(int id)
        {
            lock (_lock)
            {
                Ensure();
                int? key = KeyOfId(id);
                return key.HasValue && _positions.TryGetValue(key.Value, out int index) ? index : -1;
            }
        }

        public int GetObjectIdByIndex(int index)
        {
            lock (_lock)
            {
                Ensure();
                return IdOfKey(_visible[index]);
            }
        }

        public IList<int> GetOrderedIDs()
        {
            lock (_lock)
            {
                Ensure();
                return _visible.Select(IdOfKey).ToList();
            }
        }

        public Task Update()
        {
            lock (_lock)
            {
                _dirty = true;
                Ensure();
            }
            return Task.FromResult(0);
        }

        public void UpdateRecord(long recordID)
        {
            lock (_lock) _dirty = true;
        }

        public IList<int> GetFilteredIds() => GetOrderedIDs();

        public Task SetFilteredIds(IList<int> filteredIds, FilterMode filterMode, bool emptyIdsListResetsFilter)
        {
            lock (_lock)
            {
                Ensure();
                _filter = SortedListFilter.Set(ref _filterMode, _filter, _visible.Select(IdOfKey), filteredIds, filterMode, emptyIdsListResetsFilter);
                ApplyFilter();
            }
            return Task.FromResult(0);
        }

        public FilterMode FilterMode
        {
            get
            {
                lock (_lock) return _filterMode;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            _disposed = true;
            if (disposing)
                foreach (var watched in _watched) watched.Saved -= OnSaved;
        }

        /// <summary>Marks the list for sorting again; called for every save of a watched table.</summary>
        protected virtual void OnSaved(object sender, DataEventArgs e)
        {
            lock (_lock) _dirty = true;
        }

        /// <summary>The keys that pass the filter, in list order (a copy).</summary>
        protected List<int> VisibleKeys()
        {
            lock (_lock)
            {
                Ensure();
                return new List<int>(_visible);
            }
        }

        /// <summary>The position of the key among the keys that pass the filter, or -1.</summary>
        protected int PositionOfKey(int key)
        {
            lock (_lock)
            {
                Ensure();
                return _positions.TryGetValue(key, out int index) ? index : -1;
            }
        }

        /// <summary>Marks the list for sorting again.</summary>
        protected void Invalidate()
        {
            lock (_lock) _dirty = true;
        }

        private void Ensure()
        {
            if (_disposed) throw new ObjectDisposedException(GetType().Name);
            if (!_dirty) return;
            _keys = new List<int>(LoadKeys());
            _dirty = false;
            ApplyFilter();
        }

        private void ApplyFilter()
        {
            _visible = _keys.Where(k => SortedListFilter.Passes(_filterMode, _filter, IdOfKey(k))).ToList();
            _positions = new Dictionary<int, int>(_visible.Count);
            for (int i = 0; i < _visible.Count; i++)
                if (!_positions.ContainsKey(_visible[i])) _positions[_visible[i]] = i;
        }
    }

    /// <summary>The filter of ids that the sorted lists of the tree share.</summary>
    internal static class SortedListFilter
    {
        /// <summary>
        /// The filter after SetFilteredIds, from the ids shown now: Include and Exclude take the ids;
        /// Union adds them to those shown (no change without a filter) and Intersection keeps those
        /// shown among them, both as Include; None, or no ids where that resets, drops the filter (null).
        /// </summary>
        internal static HashSet<int> Set(ref FilterMode mode, HashSet<int> filter, IEnumerable<int> shownIds, IList<int> ids, FilterMode requested, bool emptyIdsListResetsFilter)
        {
            var given = new HashSet<int>(ids ?? new int[0]);
            if ((given.Count == 0 && emptyIdsListResetsFilter) || requested == FilterMode.None)
            {
                mode = FilterMode.None;
                return null;
            }
            if (requested == FilterMode.Union)
            {
                if (mode == FilterMode.None) return filter;
                given.UnionWith(shownIds);
            }
            else if (requested == FilterMode.Intersection)
                given.IntersectWith(shownIds);
            mode = requested == FilterMode.Exclude ? FilterMode.Exclude : FilterMode.Include;
            return given;
        }

        /// <summary>Whether the id passes the filter.</summary>
        internal static bool Passes(FilterMode mode, HashSet<int> filter, int id) =>
            mode == FilterMode.Include ? filter.Contains(id) : mode != FilterMode.Exclude || !filter.Contains(id);
    }

    /// <summary>The text searches that the sorted lists share.</summary>
    internal static class SortedListSearch
    {
        /// <summary>The first position after (step 1) or before (step -1) index, among count positions, that matches; or -1.</summary>
        internal static int Find(int count, int index, int step, Func<int, bool> match)
        {
            for (int i = step > 0 ? Math.Max(index, -1) + 1 : Math.Min(index, count) - 1; i >= 0 && i < count; i += step)
                if (match(i)) return i;
            return -1;
        }
    }
}
