/*
 * Exposes stored media files as IMedia items in the database's sort order, reusing the updatable
 * sorted list base and passing text searches straight to the database list.
 */
using System;
using FTM.Data.DB;
using FTM.Data.NextDB.Sort;
using FTM.Shared.SortedList;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Sort
{
    internal class FtmAlbumSortedList: FtmUpdatableSortedList<IMedia, IDbMediaFile>, IFtmAlbumSortedList
    {
        /// <summary>
        /// The same list given to the base, kept here with its media-specific type so the Find
        /// methods can call its search members; each returns the index the database list reports.
        /// </summary>
        readonly IDbUpdatableMediaSortedList _dbMediaSortedList;

        public FtmAlbumSortedList(IDbUpdatableMediaSortedList dbSortedList, Func<IDbMediaFile, IMedia> ftmObjectAccessor)
            : base(dbSortedList, ftmObjectAccessor)
        {
            _dbMediaSortedList = dbSortedList;
        }

        public int FindFirstIndex(string searchedText)
        {
            return _dbMediaSortedList.FindFirstIndex(searchedText);
        }

        public int FindNextIndex(string searchedText, int index)
        {
            return _dbMediaSortedList.FindNextIndex(searchedText, index);
        }

        public int FindPrevIndex(string searchedText, int index)
        {
            return _dbMediaSortedList.FindPrevIndex(searchedText, index);
        }

        #region IFtmSortedList<IMedia> Members


        bool IFtmSortedList<IMedia>.IsDisposed
        {
            get { return base.IsDisposed; }
        }

        #endregion
    }
}
