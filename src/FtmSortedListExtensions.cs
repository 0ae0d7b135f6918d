/*
 * Adapts any IFtmSortedList into an IEnumerable by walking it with an index-based enumerator, so
 * sorted lists work with foreach and LINQ.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace FTM.Data;

public static class FtmSortedListExtensions
{
    private class FtmSortedEnumerator<T> : IEnumerator<T>, IDisposable, IEnumerator
    {
        private IFtmSortedList<T> _ftmSortedList;

        private int _index;

        private T _current;

        public T Current => _current;

        object IEnumerator.Current => Current;

        internal FtmSortedEnumerator(IFtmSortedList<T> ftmSortedList)
        {
            _ftmSortedList = ftmSortedList;
            _index = 0;
            _current = default(T);
        }

        public void Dispose()
        {
            _ftmSortedList = null;
            _current = default(T);
        }

        /// <summary>
        /// Casting to uint folds a negative index into the upper-bound check. Count is read again
        /// on every call, so for a list of 3 the items at 0, 1 and 2 are returned, and then false.
        /// </summary>
        public bool MoveNext()
        {
            IFtmSortedList<T> ftmSortedList = _ftmSortedList;
            if ((uint)_index < (uint)ftmSortedList.Count)
            {
                _current = ftmSortedList[_index];
                _index++;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reset only rewinds the position; the enumerator keeps the same list.
        /// </summary>
        public void Reset()
        {
            _index = 0;
            _current = default(T);
        }
    }

    private class FtmSortedEnumerable<T> : IEnumerable<T>, IEnumerable
    {
        private readonly IFtmSortedList<T> _ftmSortedList;

        public FtmSortedEnumerable(IFtmSortedList<T> ftmSortedList)
        {
            _ftmSortedList = ftmSortedList;
        }

        /// <summary>
        /// Each call starts a fresh enumerator at index 0, so several enumerations can run
        /// independently.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return new FtmSortedEnumerator<T>(_ftmSortedList);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public static IEnumerable<T> ToEnumerable<T>(this IFtmSortedList<T> ftmSortedList)
    {
        return new FtmSortedEnumerable<T>(ftmSortedList);
    }
}
