/*
 * Supplies persons as asynchronous sorted lists and as sorted year lists. Sorting is set by a
 * primary and an alternate FtmPersonSortOrder plus a PersonFormatInfo, with overloads that add an
 * ascending flag for each key. The AKA variants return lists that also include AKA entities.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FTM.Data.Sort;
using TaldaTor.Shared;

namespace FTM.Data

{
    public interface IFtmSortedPersonProvider
    {
        Task<IFtmPersonSortedList> GetSorted();
        /// <summary>
        /// The shorter overload leaves direction to the implementation; the longer one sets each
        /// key's direction explicitly.
        /// </summary>
        Task<IFtmPersonSortedList> GetSortedBySortOrder(FtmPersonSortOrder primarySortOrder,
                                                        FtmPersonSortOrder alternateSortOrder,
                                                        PersonFormatInfo formatInfo);
        Task<IFtmPersonSortedList> GetSortedBySortOrder(FtmPersonSortOrder primarySortOrder,
                                                        bool isPrimaryAscending,
                                                        FtmPersonSortOrder alternateSortOrder,
                                                        bool isAlternateAscending,
                                                        PersonFormatInfo formatInfo);

        /// <summary>
        /// Year lists default to ascending order, addAka false and a null idFilter; the three
        /// methods differ only in which date supplies the year.
        /// </summary>
        List<int> GetAllSortedBirthDateYears(bool bAscending = true, bool addAka = false, IList<int> idFilter = null);
        List<int> GetAllSortedDeathDateYears(bool bAscending = true, bool addAka = false, IList<int> idFilter = null);
        List<int> GetAllSortedMarriageDateYears(bool bAscending = true, bool addAka = false, IList<int> idFilter = null);
        /// <summary>
        /// AKA counterpart of the two sort-order overloads above, taking the same parameters.
        /// </summary>
        Task<IFtmPersonWithAKAEntitiesSortedList> GetSortedWithAKAEntitiesBySortOrder(FtmPersonSortOrder primarySortOrder,
                                                                                      FtmPersonSortOrder alternateSortOrder,
                                                                                      PersonFormatInfo formatInfo);
        Task<IFtmPersonWithAKAEntitiesSortedList> GetSortedWithAKAEntitiesBySortOrder(FtmPersonSortOrder primarySortOrder,
                                                                                      bool isPrimaryAscending,
                                                                                      FtmPersonSortOrder alternateSortOrder,
                                                                                      bool isAlternateAscending,
                                                                                      PersonFormatInfo formatInfo);
    }
}
