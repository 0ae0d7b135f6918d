using System;
using System.Collections.Generic;

namespace FTM.Shared
{
    /// <summary>
    /// A dictionary of at most MaxCount entries: adding to a full one drops the entry added first.
    /// Not thread-safe.
    /// </summary>
    public class CacheDictionary<TKey, TValue>
    {
        readonly Dictionary<TKey, TValue> _items = new Dictionary<TKey, TValue>();
        readonly Queue<TKey> _order = new Queue<TKey>();

        public CacheDictionary(int maxCount)
        {
            if (maxCount < 1) throw new ArgumentOutOfRangeException(nameof(maxCount));
            MaxCount = maxCount;
        }

        public int MaxCount { get; }

        public TValue this[TKey key]
        {
            get => _items[key];
            set
            {
                if (_items.ContainsKey(key)) _items[key] = value;
                else Add(key, value);
            }
        }

        public bool ContainsKey(TKey key) => _items.ContainsKey(key);

        /// <summary>Adds a new key, first dropping the oldest entries while the dictionary is full.</summary>
        public void Add(TKey key, TValue value)
        {
            if (_items.ContainsKey(key)) throw new ArgumentException("An item with the same key has already been added.", nameof(key));
            while (_items.Count >= MaxCount)
            {
                var oldest = _order.Dequeue();
                _items.Remove(oldest);
            }
            _items.Add(key, value);
            _order.Enqueue(key);
        }

        public void Clear()
        {
            _items.Clear();
            _order.Clear();
        }
    }
}
