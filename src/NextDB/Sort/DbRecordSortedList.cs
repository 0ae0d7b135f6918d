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
    /// The rows of one table sorted by a text key (case-insensitive, then by id). The list follows
    /// the manager's Saved event (rows added, changed, removed, also by undo and redo) until it is
    /// disposed, and can be narrowed to a set of ids.
    /// </summary>
    public class DbRecordSortedList<TRecord, TItem> : IUpdatableSortedList<TItem>
        where TRecord : NextDbRecord, TItem
    {
        private readonly object _sync = new object();
        private readonly DbDataManager<TRecord> _manager;
        private readonly Func<TRecord, string> _key;
        private readonly int _direction;
        private readonly List<Entry> _all = new List<Entry>();
        private readonly Dictionary<int, Entry> _byId = new Dictionary<int, Entry>();
        private HashSet<int> _filterIds;
        private FilterMode _filterMode = FilterMode.None;
        private List<int> _visible;
        private Dictionary<int, int> _visibleIndex;
        private bool _disposed;

        public DbRecordSortedList(DbDataManager<TRecord> manager, Func<TRecord, string> key, bool ascending)
        {
            _manager = manager;
            _key = key;
            _direction = ascending ? 1 : -1;
            Load();
            _manager.Saved += OnSaved;
        }

        public TItem this[int index]
        {
            get
            {
                int id = GetObjectIdByIndex(index);
                return id > 0 ? (TItem)_manager.Get(id) : default(TItem);
            }
        }

        public int Count
        {
            get { lock (_sync) return Visible.Count; }
        }

        public FilterMode FilterMode
        {
            get { lock (_sync) return _filterMode; }
        }

        public bool Contains(int itemId) => IndexOf(itemId) >= 0;

        public int IndexOf(int itemId)
        {
            lock (_sync)
            {
                if (_visibleIndex == null)
                {
                    _visibleIndex = new Dictionary<int, int>(Visible.Count);
                    for (int i = 0; i < _visible.Count; i++) _visibleIndex[_visible[i]] = i;
                }
                return _visibleIndex.TryGetValue(itemId, out int index) ? index : -1;
            }
        }

        public int GetObjectIdByIndex(int index)
        {
            lock (_sync)
            {
                if (index < 0 || index >= Visible.Count) throw new ArgumentOutOfRangeException(nameof(index));
                return _visible[index];
            }
        }

        public IList<int> GetOrderedIDs()
        {
            lock (_sync) return new List<int>(Visible);
        }

        public IList<int> GetFilteredIds() => GetOrderedIDs();

        public Task Update()
        {
            Load();
            return Task.FromResult(0);
        }

        public void UpdateRecord(long recordID)
        {
            if (recordID <= 0 || recordID > int.MaxValue) return;
            TRecord record = _manager.Get((int)recordID);
            lock (_sync)
            {
                if (record == null || !record.IsValid) Remove((int)recordID);
                else Place(record);
            }
        }

        public Task SetFilteredIds(IList<int> filteredIds, FilterMode filterMode, bool emptyIdsListResetsFilter)
        {
            lock (_sync)
            {
                _filterIds = SortedListFilter.Set(ref _filterMode, _filterIds, Visible, filteredIds, filterMode, emptyIdsListResetsFilter);
                Invalidate();
            }
            return Task.FromResult(0);
        }

        /// <summary>The first position (from the start) whose text contains the searched text (case-insensitive), or -1.</summary>
        public int FindFirstIndex(string searchedText) => FindNextIndex(searchedText, -1);

        /// <summary>The first position after index whose text contains the searched text, or -1.</summary>
        public int FindNextIndex(string searchedText, int index)
        {
            if (string.IsNullOrEmpty(searchedText)) return -1;
            lock (_sync)
            {
                for (int i = Math.Max(index + 1, 0); i < Visible.Count; i++)
                    if (Matches(_visible[i], searchedText)) return i;
                return -1;
            }
        }

        /// <summary>The last position before index whose text contains the searched text, or -1.</summary>
        public int FindPrevIndex(string searchedText, int index)
        {
            if (string.IsNullOrEmpty(searchedText)) return -1;
            lock (_sync)
            {
                for (int i = Math.Min(index, Visible.Count) - 1; i >= 0; i--)
                    if (Matches(_visible[i], searchedText)) return i;
                return -1;
            }
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            _manager.Saved -= OnSaved;
            lock (_sync)
            {
                _all.Clear();
                _byId.Clear();
                Invalidate();
            }
        }

        private bool Matches(int id, string text) => _byId[id].Key.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0;

        private void Load()
        {
            IList<TRecord> records = _manager.GetAll();
            lock (_sync)
            {
                _all.Clear();
                _byId.Clear();
                foreach (TRecord record in records)
                {
                    var entry = new Entry(record.ID, _key(record) ?? string.Empty);
                    _all.Add(entry);
                    _byId[entry.Id] = entry;
                }
                _all.Sort(Compare);
                Invalidate();
            }
        }

        private void OnSaved(object sender, DataEventArgs e)
        {
            if (e.Data == null) return;
            lock (_sync)
            {
                if (e.NewValues == null) Remove(e.Data.ID);
                else if (e.Data is TRecord record) Place(record);
            }
        }

        /// <summary>Puts the row at the place of its current key.</summary>
        private void Place(TRecord record)
        {
            var entry = new Entry(record.ID, _key(record) ?? string.Empty);
            if (_byId.TryGetValue(entry.Id, out Entry old))
            {
                if (old.Key == entry.Key) return;
                _all.RemoveAt(Find(old));
                _byId.Remove(old.Id);
            }
            int at = _all.BinarySearch(entry, Comparer<Entry>.Create(Compare));
            _all.Insert(at < 0 ? ~at : at, entry);
            _byId[entry.Id] = entry;
            Invalidate();
        }

        private void Remove(int id)
        {
            if (!_byId.TryGetValue(id, out Entry old)) return;
            _all.RemoveAt(Find(old));
            _byId.Remove(id);
            Invalidate();
        }

        private int Find(Entry entry)
        {
            int at = _all.BinarySearch(entry, Comparer<Entry>.Create(Compare));
            return at >= 0 ? at : _all.FindIndex(x => x.Id == entry.Id);
        }

        private int Compare(Entry a, Entry b)
        {
            int c = string.Compare(a.Key, b.Key, StringComparison.CurrentCultureIgnoreCase);
            if (c == 0) c = a.Id.CompareTo(b.Id);
            return c * _direction;
        }

        private void Invalidate()
        {
            _visible = null;
            _visibleIndex = null;
        }

        /// <summary>The ids shown, in order (built again after a change).</summary>
        private List<int> Visible
        {
            get
            {
                if (_visible == null)
                {
                    _visible = _all.Where(x => SortedListFilter.Passes(_filterMode, _filterIds, x.Id)).Select(x => x.Id).ToList();
                }
                return _visible;
            }
        }

        private sealed class Entry
        {
            public Entry(int id, string key)
            {
                Id = id;
                Key = key;
            }

            public int Id { get; }

            public string Key { get; }
        }
    }
}
