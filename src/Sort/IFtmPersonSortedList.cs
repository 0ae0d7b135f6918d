#region Using directives

using System.Collections.Generic;
using System.Threading.Tasks;

using FTM.Shared.SortedList;

using TaldaTor.Shared.Interfaces;
#endregion

namespace FTM.Data.Sort
{
    /// <summary>
    /// Sorted list of persons. Filterable with context. Immutable. For a given FTM, each person will have a unique sort value.
    /// </summary>
    /// <remarks>
    /// For each FTM, there is a sort list that runs for the entire lifetime of the tree document, so performance is key to our operation.
    /// It must be sorted, and it must be sorted according to some predefined comparer when it's created, because we binary search the list,
    /// and if it is not presorted, than the binary finding algorithm will fail to find the right thing. This class is created in a worker
    /// thread so the UI won't stall when tree file is opened. It's immutable to avoid multithreading problems.
    /// 
    /// There are two sort tricks: First of all, comparison closure that is immutable and will be reused a lot. It caches some speed tricks
    /// that help sorting prformace. Second, optimizing how to get keys for dictionary sorting. All used name and alt name and name suffixes
    /// are selected in a single select, then filtered by current language (core and parent), then sorted in desc order by ContextSort
    /// column. Getting the first one should give us a decent valued key. We have a function for that also, so we only have the important
    /// thing in a single place.
    /// </remarks>
    public interface IFtmPersonSortedList : IFtmUpdatableSortedList<IPerson>
    {
        /// <summary>
        /// Searches for persons whose names contain namePart. Case insensitive.
        /// </summary>
        Task<List<long>> FindAllPersonIdsWhereNamesContains(string namePart);

        /// <summary>
        /// Searches for persons whose names contain givenNamePart and familyNamePart. Case insensitive.
        /// </summary>
        Task<List<long>> FindAllPersonIdsWhereNamesContains(string givenNamePart, string familyNamePart);

        /// <summary>
        /// Finds the first index among names if they start with the given text. 
        /// </summary>
        /// <param name="predicateString">Prefix given by user in name search.</param>
        /// <param name="isUseReversName">is FTM's Reverse Name option selected.</param>
        /// <returns>-1 when no persons matched the search criteria.</returns>
        int FindFirstIndexAmongName(string predicateString, bool isUseReversName = false);

        /// <summary>
        /// Finds the next index among names if they start with the given text.
        /// </summary>
        /// <param name="predicateString">Prefix given by user in name search.</param>
        /// <param name="index">Index of the actually selected person.</param>
        /// <param name="isUseReversName">is FTM's Reverse Name option selected.</param>
        /// <returns>Returns -1 when no more persons left matching the search criteria.</returns>
        int FindNextIndexAmongName(string predicateString, int index, bool isUseReversName = false);

        /// <summary>
        /// Finds the previous index among names if they start with the given text.
        /// </summary>
        /// <param name="predicateString">Prefix given by user in name search.</param>
        /// <param name="index">Index of the actually selected person.</param>
        /// <param name="isUseReversName">is FTM's Reverse Name option selected.</param>
        int FindPrevIndexAmongName(string predicateString, int index, bool isUseReversName = false);

        /// <summary>
        /// Regular-expression counterpart of FindFirstIndexAmongName. The regexp is tested against
        /// the full name rather than used as a prefix, and isUseReversName switches to reversed
        /// name order as in the prefix search. The result is an index in the sorted list; the
        /// prefix variants use -1 for no match.
        /// </summary>
        int FindFirstIndexAmongFullNameRegexp(string regexp, bool isUseReversName = false);

        /// <summary>
        /// Continues from index, the selected person's position, to the next full-name match. Pass
        /// the same regexp and isUseReversName as the first call so the results belong to one
        /// search.
        /// </summary>
        int FindNextIndexAmongFullNameRegexp(string regexp, int index, bool isUseReversName = false);

        /// <summary>
        /// Same as FindNextIndexAmongFullNameRegexp, but moves toward the start of the list from
        /// index.
        /// </summary>
        int FindPrevIndexAmongFullNameRegexp(string regexp, int index, bool isUseReversName = false);
    }
}
