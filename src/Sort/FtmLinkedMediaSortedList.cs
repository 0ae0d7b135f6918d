/*
 * Presents a database list of media links as a sorted list of IMedia, where the outward item ID is
 * each link's media file ID while the database list itself filters by link IDs. Lookups by ID scan
 * the whole list, and filtering converts between the two kinds of ID in each direction. Items are
 * built from links through the accessor given to the constructor, and disposing this list disposes
 * the database list.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FTM.Data.NextDB.Sort;
using FTM.Shared.SortedList;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Sort
{
    internal class FtmLinkedMediaSortedList : RefCountDisposable, IFtmMediaSortedList
    {
        private IDbUpdatableMediaLinkSortedList _dbMediaLinkSortedList;
        private readonly Func<DB.IDbMediaLink, IMedia> _linkedMediaAccessor;

        public int Count
        {
            get { return _dbMediaLinkSortedList.Count; }
        }

        public FilterMode FilterMode
        {
            get { return _dbMediaLinkSortedList.FilterMode; }
        }

        public FtmLinkedMediaSortedList(
            IDbUpdatableMediaLinkSortedList dbMediaLinkSortedList,
            Func<DB.IDbMediaLink, IMedia> linkedMediaAccessor)
        {
            _dbMediaLinkSortedList = dbMediaLinkSortedList;
            _linkedMediaAccessor = linkedMediaAccessor;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _dbMediaLinkSortedList.Dispose();
                _dbMediaLinkSortedList = null;
            }
        }

        public int GetObjectIdByIndex(int index)
        {
            // Returns the media file ID, not the link's own ID, so IDs match those used by IndexOf
            // and Contains.
            return _dbMediaLinkSortedList[index].MediaFileID;
        }

        public int IndexOf(int itemId)
        {
            // Builds the media file IDs of all entries in order and returns the first position
            // holding the ID, or -1; a null entry yields null there and never matches. Each call
            // scans the full list.
            return Enumerable.Range(0, _dbMediaLinkSortedList.Count)
                             .Select(i => _dbMediaLinkSortedList[i]?.MediaFileID)
                             .ToList().IndexOf(itemId);
        }

        public bool Contains(int itemId)
        {
            return Enumerable.Range(0, _dbMediaLinkSortedList.Count)
                             .Select(i => _dbMediaLinkSortedList[i]?.MediaFileID)
                             .ToList().Contains(itemId);
        }

        public IMedia this[int index]
        {
            get
            {
                IMedia obj = null;
                var dbObj = _dbMediaLinkSortedList[index];
                if (dbObj != null)
                {
                    // Any exception from the accessor is swallowed, and the item reads as null,
                    // just as it does for a null link.
                    try
                    {
                        obj = _linkedMediaAccessor(dbObj);
                    }
                    catch
                    {
                    }
                }
                return obj;
            }
        }

        public System.Collections.Generic.IList<int> GetOrderedIDs()
        {
            return Enumerable.Range(0, _dbMediaLinkSortedList.Count)
                             .Select(i => _dbMediaLinkSortedList[i].MediaFileID)
                             .ToList();
        }

        public Task Update()
        {
            return _dbMediaLinkSortedList.Update().IgnoreExceptions();
        }

        public void UpdateRecord(long recordID)
        {
            _dbMediaLinkSortedList.UpdateRecord(recordID);
        }

        public System.Collections.Generic.IList<int> GetFilteredIds()
        {
            // The database list's filter holds link IDs; each one is mapped to its position and
            // then to that link's media file ID.
            return _dbMediaLinkSortedList.GetFilteredIds()
                .Select(id => _dbMediaLinkSortedList.IndexOf(id))
                .Select(i => _dbMediaLinkSortedList[i].MediaFileID)
                .ToList();
        }

        public Task SetFilteredIds(System.Collections.Generic.IList<int> filteredIds, FilterMode filterMode = FilterMode.None)
        {
            // Each media file ID is turned into a position with IndexOf, IDs not in the list are
            // dropped, and the positions become link IDs for the database filter. Because IndexOf
            // scans the list, this costs one full scan per requested ID.
            var linkIds = filteredIds.Select(IndexOf).Where(i => i >= 0)
                                       .Select(i => _dbMediaLinkSortedList.GetObjectIdByIndex(i)).ToList();
            return _dbMediaLinkSortedList.SetFilteredIds(linkIds, filterMode, true);
        }

        public bool HasImages
        {
            get { return _dbMediaLinkSortedList.HasImages; }
        }

        public bool HasTaps
        {
            get { return _dbMediaLinkSortedList.HasTaps; }
        }

        public int FindFirstIndex(string searchedText)
        {
            return _dbMediaLinkSortedList.FindFirstIndex(searchedText);
        }

        public int FindNextIndex(string searchedText, int index)
        {
            return _dbMediaLinkSortedList.FindNextIndex(searchedText, index);
        }

        public int FindPrevIndex(string searchedText, int index)
        {
            return _dbMediaLinkSortedList.FindPrevIndex(searchedText, index);
        }

        bool IFtmSortedList<IMedia>.IsDisposed
        {
            get { return base.IsDisposed; }
        }
    }
}
