using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Sort
{
    /// <summary>
    /// The rows of one table sorted by a text key (case-insensitive, then by id), searchable by
    /// that text. The list follows the manager's Saved event (rows added, changed, removed, also by
    /// undo and redo) until it is disposed, and can be narrowed to a set of ids.
    /// </summary>
    public class DbRecordSortedList<TRecord, TItem> : DbSortedList<TItem>
        where TRecord : NextDbRecord, TItem
        where TItem : class
    {
        private readonly Func<TRecord, string> _key;
        private readonly int _direction;
        private Dictionary<int, string> _texts = new Dictionary<int, string>();

        public DbRecordSortedList(DbDataManager<TRecord> manager, Func<TRecord, string> key, bool ascending)
            : base(manager)
        {
            _key = key;
            _direction = ascending ? 1 : -1;
        }

        /// <summary>The first position (from the start) whose text contains the searched text (case-insensitive), or -1.</summary>
        public int FindFirstIndex(string searchedText) => FindNextIndex(searchedText, -1);

        /// <summary>The first position after index whose text contains the searched text, or -1.</summary>
        public int FindNextIndex(string searchedText, int index) => Find(searchedText, index, 1);

        /// <summary>The last position before index whose text contains the searched text, or -1.</summary>
        public int FindPrevIndex(string searchedText, int index) => Find(searchedText, index, -1);

        protected override IList<int> LoadKeys()
        {
            var texts = ((DbDataManager<TRecord>)Manager).GetAll().ToDictionary(r => r.ID, r => _key(r) ?? string.Empty);
            var ids = texts.Keys.ToList();
            ids.Sort((a, b) =>
            {
                int c = string.Compare(texts[a], texts[b], StringComparison.CurrentCultureIgnoreCase);
                return _direction * (c != 0 ? c : a.CompareTo(b));
            });
            _texts = texts;
            return ids;
        }

        private int Find(string searchedText, int index, int step)
        {
            if (string.IsNullOrEmpty(searchedText)) return -1;
            var keys = VisibleKeys();
            var texts = _texts;
            return SortedListSearch.Find(keys.Count, index, step,
                i => texts.TryGetValue(keys[i], out string text) && text.IndexOf(searchedText, StringComparison.CurrentCultureIgnoreCase) >= 0);
        }
    }
}
