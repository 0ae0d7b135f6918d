using System.Collections.Generic;
using System.Threading.Tasks;
using FTM.Data.DB;

namespace FTM.Data.NextDB.Sort
{
    /// <summary>A live sorted list of persons, with searches by name.</summary>
    public interface IDbUpdatablePersonSortedList : IUpdatableSortedList<IDbPerson>
    {
        /// <summary>The ids of the listed persons one of whose names (the name or an also-known-as name) contains the text.</summary>
        Task<List<long>> FindAllPersonIdsWhereNamesContains(string namePart);

        /// <summary>The ids of the listed persons one of whose names has a given name containing the one text and a family name containing the other.</summary>
        Task<List<long>> FindAllPersonIdsWhereNamesContains(string givenNamePart, string familyNamePart);

        /// <summary>The first index whose name ("Given Family", or "Family, Given" when reversed) starts with the text ('' stands for '), or -1.</summary>
        int FindFirstIndexAmongName(string predicateString, bool isUseReversName);

        int FindNextIndexAmongName(string predicateString, int index, bool isUseReversName);

        int FindPrevIndexAmongName(string predicateString, int index, bool isUseReversName);

        /// <summary>The first index whose name matches the regular expression (case-insensitive), or -1.</summary>
        int FindFirstIndexAmongFullNameRegexp(string regexp, bool isUseReversName);

        int FindNextIndexAmongFullNameRegexp(string regexp, int index, bool isUseReversName);

        int FindPrevIndexAmongFullNameRegexp(string regexp, int index, bool isUseReversName);
    }
}
