/*
 * Exposes stored master sources as IMasterSource items in the database's sort order through the
 * updatable sorted list base, and passes text searches to the database list, returning the indices
 * it reports.
 */
using System;
using FTM.Data.DB;
using FTM.Data.NextDB.Sort;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Sort
{
    internal class FtmMasterSourceSortedList : FtmUpdatableSortedList<IMasterSource, IDbMasterSource>, IFtmMasterSourceSortedList
    {
        /// <summary>
        /// The same list handed to the base, held here with its master-source type so the three
        /// Find methods can reach its search members.
        /// </summary>
        readonly IDbUpdatableMasterSourceSortedList _dbSortedList;

        public FtmMasterSourceSortedList(IDbUpdatableMasterSourceSortedList dbSortedList, Func<IDbMasterSource, IMasterSource> ftmObjectAccessor)
            : base(dbSortedList, ftmObjectAccessor)
        {
            _dbSortedList = dbSortedList;
        }

        public int FindFirstIndex(string searchedText)
        {
            return _dbSortedList.FindFirstIndex(searchedText);
        }

        public int FindNextIndex(string searchedText, int index)
        {
            return _dbSortedList.FindNextIndex(searchedText, index);
        }

        public int FindPrevIndex(string searchedText, int index)
        {
            return _dbSortedList.FindPrevIndex(searchedText, index);
        }


        #region IFtmSortedList<IMasterSource> Members


        bool IFtmSortedList<IMasterSource>.IsDisposed
        {
            get { return base.IsDisposed; }
        }

        #endregion
    }
}
