using System;
using System.Collections.Generic;

namespace TaldaTor.Shared
{
    /// <summary>
    /// A thread-safe cache of values by key. It holds at most Capacity entries; when full,
    /// the entry added first is dropped. A miss reads as default(T).
    /// </summary>
    public class MyCache<TKey, T>
    {
        public const int DefaultCapacity = 10000;
        readonly object _sync = new object();
        readonly Dictionary<TKey, T> _items = new Dictionary<TKey, T>();
        readonly LinkedList<TKey> _order = new LinkedList<TKey>();
        readonly Dictionary<TKey, LinkedListNode<TKey>> _nodes = new Dictionary<TKey, LinkedListNode<TKey>>();

        /// <param name="capacity">The most entries kept; 0 or less keeps every entry.</param>
        public MyCache(int capacity) { Capacity = capacity; }

        public int Capacity { get; }

        /// <summary>The cached value, or default(T) when the key is not cached.</summary>
        public T this[TKey key]
        {
            get { lock (_sync) return key != null && _items.TryGetValue(key, out var v) ? v : default(T); }
        }

        public bool ContainsKey(TKey key)
        {
            lock (_sync) return key != null && _items.ContainsKey(key);
        }

        public bool TryGetValue(TKey key, out T value)
        {
            lock (_sync)
            {
                if (key != null && _items.TryGetValue(key, out value)) return true;
                value = default(T);
                return false;
            }
        }

        /// <summary>Adds or replaces the value of a key.</summary>
        public void Add(TKey key, T value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (_sync)
            {
                if (_nodes.TryGetValue(key, out var node))
                    _order.Remove(node);
                else if (Capacity > 0 && _items.Count >= Capacity)
                    RemoveEntry(_order.First.Value);
                _items[key] = value;
                _nodes[key] = _order.AddLast(key);
            }
        }

        /// <summary>
        /// Returns the value cached under the key; when there is none, adds the given value and returns it.
        /// (Two threads that build a value for the same key at once both get the one added first.)
        /// </summary>
        public T GetOrAdd(TKey key, T value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (_sync)
            {
                if (_items.TryGetValue(key, out var existing)) return existing;
                Add(key, value);
                return value;
            }
        }

        /// <summary>Removes a key and returns the value it had (default(T) when it was not cached).</summary>
        public T Remove(TKey key)
        {
            lock (_sync)
            {
                if (key == null || !_items.TryGetValue(key, out var value)) return default(T);
                RemoveEntry(key);
                return value;
            }
        }

        public void Clear()
        {
            lock (_sync)
            {
                _items.Clear();
                _nodes.Clear();
                _order.Clear();
            }
        }

        /// <summary>Empties the cache and returns the values it held, oldest first.</summary>
        public IList<T> RemoveAll()
        {
            lock (_sync)
            {
                var values = new List<T>(_items.Count);
                foreach (var key in _order) values.Add(_items[key]);
                Clear();
                return values;
            }
        }

        void RemoveEntry(TKey key)
        {
            _items.Remove(key);
            if (_nodes.TryGetValue(key, out var node))
            {
                _order.Remove(node);
                _nodes.Remove(key);
            }
        }
    }

    /// <summary>A <see cref="MyCache{TKey, T}"/> with string keys (the managers' cache keys).</summary>
    public class MyCache<T> : MyCache<string, T>
    {
        public MyCache() : base(DefaultCapacity) { }

        /// <param name="capacity">The most entries kept; 0 or less keeps every entry.</param>
        public MyCache(int capacity) : base(capacity) { }
    }
}
