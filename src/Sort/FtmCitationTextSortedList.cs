/*
 * Presents citation texts as a raw sorted list of strings and passes first, next and previous text
 * searches to the database sorted list, returning its indices unchanged.
 */
using FTM.Data.DB;
using FTM.Data.NextDB.Sort;

namespace FTM.Data.Sort
{
    internal class FtmCitationTextSortedList : RawSortedList<string>, IFtmCitationTextSortedList
    {
        /// <summary>
        /// Also passed to the base; held here with its own type for its search members.
        /// </summary>
        readonly IDbCitationsTextSortedList _dbSortedList;

        public FtmCitationTextSortedList(IDbCitationsTextSortedList dbSortedList)
            : base(dbSortedList)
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
    }
}
