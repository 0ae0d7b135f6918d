/*
 * Holds a snapshot of citation texts sorted once in the constructor, plus a dictionary from
 * citation id to sorted position for direct lookup. The indexer and id accessors read the sorted
 * list, and text searches scan it for a case-insensitive substring through SortedListSearch. After
 * Dispose, every member that reads Items throws ObjectDisposedException, while IndexOf returns -1
 * and Contains false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FTM.Data.NextDB.Sort
{
    /// <summary>
    /// Prepared citation texts (citation id to text) sorted by text (case-insensitive, then by
    /// id). The texts are those given; the list does not follow later changes.
    /// </summary>
    public class DbCitationsTextSortedList : IDbCitationsTextSortedList
    {
        private List<KeyValuePair<int, string>> _items;
        private Dictionary<int, int> _index;

        public DbCitationsTextSortedList(IDictionary<int, string> preparedData)
        {
            // Null texts become empty strings, so sorting and searching never meet null. Texts
            // equal apart from case, such as "Smith" and "smith", are ordered by citation id, so
            // the order is the same on every build.
            _items = preparedData
                .Select(x => new KeyValuePair<int, string>(x.Key, x.Value ?? string.Empty))
                .OrderBy(x => x.Value, StringComparer.CurrentCultureIgnoreCase)
                .ThenBy(x => x.Key)
                .ToList();
            _index = new Dictionary<int, int>(_items.Count);
            // Ids are unique keys of the input, so each id maps to exactly one position.
            for (int i = 0; i < _items.Count; i++) _index[_items[i].Key] = i;
        }

        public string this[int index] => Items[index].Value;

        public int Count => Items.Count;

        public bool Contains(int itemId) => IndexOf(itemId) >= 0;

        public int IndexOf(int itemId) => _index != null && _index.TryGetValue(itemId, out int i) ? i : -1;

        public int GetObjectIdByIndex(int index) => Items[index].Key;

        public IList<int> GetOrderedIDs() => Items.Select(x => x.Key).ToList();

        public int FindFirstIndex(string searchedText) => FindNextIndex(searchedText, -1);

        public int FindNextIndex(string searchedText, int index) => Find(searchedText, index, 1);

        public int FindPrevIndex(string searchedText, int index) => Find(searchedText, index, -1);

        public void Dispose()
        {
            _items = null;
            _index = null;
        }

        private List<KeyValuePair<int, string>> Items => _items ?? throw new ObjectDisposedException(nameof(DbCitationsTextSortedList));

        private int Find(string searchedText, int index, int step)
        {
            // A null or empty search text returns -1 without scanning.
            if (string.IsNullOrEmpty(searchedText)) return -1;
            var items = Items;
            return SortedListSearch.Find(items.Count, index, step, i => items[i].Value.IndexOf(searchedText, StringComparison.CurrentCultureIgnoreCase) >= 0);
        }
    }
}
