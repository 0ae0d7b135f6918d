using System;
using System.Collections.Generic;

namespace TaldaTor.Shared
{
    /// <summary>
    /// A thread-safe cache of values by string key. It holds at most Capacity entries; when full,
    /// the entry added first is dropped. A miss reads as default(T).
    /// </summary>
    public class MyCache<T>
    {
        public const int DefaultCapacity = 10000;
        readonly object _sync = new object();
        readonly Dictionary<string, T> _items = new Dictionary<string, T>();
        readonly LinkedList<string> _order = new LinkedList<string>();
        readonly Dictionary<string, LinkedListNode<string>> _nodes = new Dictionary<string, LinkedListNode<string>>();

        public MyCache() : this(DefaultCapacity) { }

        /// <param name="capacity">The most entries kept; 0 or less keeps every entry.</param>
        public MyCache(int capacity) { Capacity = capacity; }

        public int Capacity { get; }

        public int Count { get { lock (_sync) return _items.Count; } }

        /// <summary>The cached value, or default(T) when the key is not cached.</summary>
        public T this[string key]
        {
            get { lock (_sync) return key != null && _items.TryGetValue(key, out var v) ? v : default(T); }
        }

        public bool TryGetValue(string key, out T value)
        {
            lock (_sync)
            {
                if (key != null && _items.TryGetValue(key, out value)) return true;
                value = default(T);
                return false;
            }
        }

        /// <summary>Adds or replaces the value of a key.</summary>
        public void Add(string key, T value)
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

        /// <summary>Removes a key and returns the value it had (default(T) when it was not cached).</summary>
        public T Remove(string key)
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

        void RemoveEntry(string key)
        {
            _items.Remove(key);
            if (_nodes.TryGetValue(key, out var node))
            {
                _order.Remove(node);
                _nodes.Remove(key);
            }
        }
    }
}
