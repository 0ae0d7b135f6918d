/*
 * Holds a fixed number of slots whose items the factory makes at the first read of each index and
 * then reuses; a lock makes each index's factory call happen once, even with concurrent readers.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace FTM.Shared.AlbumWalk
{
    /// <summary>A fixed-size read-only list whose items are made by a factory on first access and then kept.</summary>
    public class LazyReadOnlyList<T> : IReadOnlyList<T>
    {
        private readonly Func<int, T> _factory;
        private readonly T[] _items;
        /// <summary>
        /// Marks filled slots, so a null or default item from the factory is kept, not remade.
        /// </summary>
        private readonly bool[] _made;

        public LazyReadOnlyList(Func<int, T> factory, int count)
        {
            _factory = factory ?? throw new ArgumentNullException(nameof(factory));
            // A negative count gives an empty list.
            _items = new T[Math.Max(0, count)];
            _made = new bool[_items.Length];
        }

        public int Count => _items.Length;

        public T this[int index]
        {
            get
            {
                if (index < 0 || index >= _items.Length)
                    throw new ArgumentOutOfRangeException(nameof(index));
                // The factory runs inside the lock, so a slow factory also delays reads of other
                // indices.
                lock (_made)
                {
                    if (!_made[index])
                    {
                        _items[index] = _factory(index);
                        _made[index] = true;
                    }
                    return _items[index];
                }
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Goes through the indexer, so enumerating makes every item not yet made.
            for (int i = 0; i < _items.Length; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
