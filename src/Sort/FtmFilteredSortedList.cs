/*
 * Restricts a sorted list to a chosen set of object IDs while keeping the wrapped list's order.
 * With no filter, or an empty one, every member forwards to the wrapped list; with a filter,
 * positions, counts and lookups run over the filtered ID list, which is kept sorted by each ID's
 * position in the wrapped list. Item lookups map a filtered position back to a real index in the
 * wrapped list, and disposing the wrapper also disposes the wrapped list.
 */
using System;
using System.Collections.Generic;

using FTM.Shared.SortedList;
using TaldaTor.Shared;

namespace FTM.Data.Sort
{
    public class FtmFilteredSortedList<FtmObjectType>: RefCountDisposable, IFtmSortedList<FtmObjectType>
    {
        IFtmSortedList<FtmObjectType> _sortedList;
        /// <summary>
        /// Filter IDs ordered as in the wrapped list; null means no filter, and it is never left as
        /// an empty list.
        /// </summary>
        List<int> _filteredIds;

        public FtmFilteredSortedList(IFtmSortedList<FtmObjectType> sortedList, IList<int> filteredIds)
        {
            if (sortedList == null)
            {
                throw new ArgumentNullException("sortedList");
            }

            _sortedList = sortedList;

            // A null or empty ID list leaves the filter off, which shows every item rather than
            // none.
            if (filteredIds != null && filteredIds.Count > 0)
            {
                _filteredIds = new List<int>(filteredIds);
                SortFilteredIdList();
            }
        }

        public FtmFilteredSortedList(IFtmSortedList<FtmObjectType> sortedList)
            : this(sortedList, null)
        {
        }

        public IFtmSortedList<FtmObjectType> SortedList
        {
            get { return _sortedList; }
        }

        public IList<int> FilteredIdList
        {
            get
            {
                // Returns a copy, so changing the result does not alter the filter; with no filter
                // an empty list is returned.
                return _filteredIds != null ? new List<int>(_filteredIds) : new List<int>();
            }
            set
            {
                if (value == null || value.Count == 0)
                {
                    _filteredIds = null;
                }
                else
                {
                    // The existing list is refilled in place and then re-sorted against the
                    // wrapped list's current order.
                    if (_filteredIds != null)
                    {
                        _filteredIds.Clear();
                        _filteredIds.AddRange(value);
                    }
                    else
                    {
                        _filteredIds = new List<int>(value);
                    }
                    SortFilteredIdList();
                }
            }
        }

        public FtmObjectType this[int index] 
        {
            get
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException("FtmFilteredSortedList");
                }
                // When the position maps to no item in the wrapped list, default is returned,
                // which is null for reference types.
                int? realIndex = GetRealIndex(index);
                return realIndex != null ? _sortedList[(int)realIndex] : default(FtmObjectType);
            }
        }

        public int Count
        {
            get
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException("FtmFilteredSortedList");
                }
                int count = 0;

                // With a filter the count is the number of filter IDs, including any that the
                // wrapped list does not contain.
                if (_filteredIds != null)
                {
                    count = _filteredIds.Count;
                }
                else
                {
                    count = _sortedList.Count;
                }

                return count;
            }
        }


        #region IFtmSortedList<FtmObjectType> Members

        bool IFtmSortedList<FtmObjectType>.IsDisposed
        {
            get { return base.IsDisposed; }
        }

        #endregion

        public bool Contains(int itemId)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("FtmFilteredSortedList");
            }

            bool contains = false;

            if (_filteredIds != null)
            {
                contains = _filteredIds.Contains(itemId);
            }
            else
            {
                contains = _sortedList.Contains(itemId);
            }

            return contains;
        }

        protected override void Dispose(bool disposing)
        {
            // The wrapper owns the wrapped list, so disposing it disposes that list too.
            _filteredIds = null;

            if (_sortedList != null)
            {
                _sortedList.Dispose();
                _sortedList = null;
            }
        }

        public int GetObjectIdByIndex(int index)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("FtmFilteredSortedList");
            }
            int objectId = -1;

            // A position inside the filter yields the filter ID stored there, without asking the
            // wrapped list.
            if (_filteredIds != null && index >= 0 && index < _filteredIds.Count)
            {
                objectId = _filteredIds[index];
            }
            else
            {
                objectId = _sortedList.GetObjectIdByIndex(index);
            }

            return objectId;
        }

        public int IndexOf(int itemId)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("FtmFilteredSortedList");
            }
            // With a filter, the result is the ID's position in the filter, or -1 when the ID is
            // not in the filter.
            return _filteredIds == null ? _sortedList.IndexOf(itemId) : _filteredIds.IndexOf(itemId);
        }

        public IList<int> GetOrderedIDs()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("FtmFilteredSortedList");
            }
            // Returns the wrapped list's full order; the filter is not applied here.
            return _sortedList.GetOrderedIDs();
        }

        private void SortFilteredIdList()
        {
            // Caches each ID's position in the wrapped list, because the comparer is called many
            // times per ID and each IndexOf lookup would otherwise repeat.
            Dictionary<int, int> cache = new Dictionary<int, int>(_filteredIds.Count);

            _filteredIds.Sort((x, y) =>
                              {
                                  int xIndex = -1;
                                  if (cache.ContainsKey(x))
                                  {
                                      xIndex = cache[x];
                                  }
                                  else
                                  {
                                      xIndex = _sortedList.IndexOf(x);
                                      cache[x] = xIndex;
                                  }
                                  int yIndex = -1;
                                  if (cache.ContainsKey(y))
                                  {
                                      yIndex = cache[y];
                                  }
                                  else
                                  {
                                      yIndex = _sortedList.IndexOf(y);
                                      cache[y] = yIndex;
                                  }

                                  int ret = 0;

                                  // IDs found in the wrapped list sort by their position there;
                                  // IDs not found go after them, and two missing IDs compare
                                  // equal. For wrapped order 7, 3, 9 and filter 9, 5, 7, the
                                  // positions are 2, -1 and 0, so the filter becomes 7, 9, 5.
                                  if (xIndex != -1 && yIndex != -1)
                                  {
                                      ret = xIndex - yIndex;
                                  }
                                  else
                                  {
                                      if (xIndex == -1 && yIndex != -1)
                                      {
                                          return 1;
                                      }
                                      if (yIndex == -1 && xIndex != -1)
                                      {
                                          return -1;
                                      }
                                  }

                                  return ret;
                              });
        }

        private int? GetRealIndex(int index)
        {
            int? res;

            res = null;

            // Returns null only when a filter is set and the index falls outside it, or its ID is
            // not in the wrapped list.
            if (_filteredIds != null)
            {
                if (index >= 0 && index < _filteredIds.Count)
                {
                    int position = _sortedList.IndexOf(_filteredIds[index]);
                    res = position >= 0 ? position : (int?)null;
                }
            }
            else
            {
                res = index;
            }

            return res;
        }

    }
}
