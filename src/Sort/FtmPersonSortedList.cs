/*
 * Sorted person list over a database list that adds name searches: by one name part or by separate
 * given and family parts (asynchronous, returning all matching ids), and stepping first, next or
 * previous through names by substring or by full-name regular expression. Every search is
 * forwarded to the database list. SetFilteredIds here passes false for EmptyIdsListResetsFilter,
 * where the base class passes true.
 */
namespace FTM.Data.Sort;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using FTM.Data.DB;
using FTM.Data.NextDB.Objects;
using FTM.Data.NextDB.Sort;

using TaldaTor.Shared.Interfaces;

internal class FtmPersonSortedList : FtmUpdatableSortedList<IPerson, IDbPerson>, IFtmPersonSortedList
{
    private readonly IDbUpdatablePersonSortedList _dbSortedList;
    public FtmPersonSortedList(IDbUpdatablePersonSortedList dbSortedList, Func<IDbPerson, IPerson> ftmObjectAccessor) 
        : base(dbSortedList, ftmObjectAccessor)
    {
        _dbSortedList = dbSortedList;
    }

    /// <summary>
    /// The base constructor's assignment writes only the base backing field. Reads are virtual and
    /// reach this override, so filtering passes false.
    /// </summary>
    protected override bool EmptyIdsListResetsFilter { get; } = false;

    /// <summary>
    /// Returns ids as long, not as indexes into this list.
    /// </summary>
    public Task<List<long>> FindAllPersonIdsWhereNamesContains(string namePart)
    {
        return _dbSortedList.FindAllPersonIdsWhereNamesContains(namePart);
    }

    public Task<List<long>> FindAllPersonIdsWhereNamesContains(string givenNamePart, string familyNamePart)
    {
        return _dbSortedList.FindAllPersonIdsWhereNamesContains(givenNamePart, familyNamePart);
    }

    public int FindFirstIndexAmongName(string predicateString, bool isUseReversName)
    {
        // Only the first-index search doubles single quotes, turning O'Brien into O''Brien; the
        // next and previous searches pass the string through unchanged.
        string escapedPredicateString = predicateString.Replace("'", "''");
        return _dbSortedList.FindFirstIndexAmongName(escapedPredicateString, isUseReversName);
    }

    public int FindNextIndexAmongName(string predicateString, int index, bool isUseReversName)
    {
        return _dbSortedList.FindNextIndexAmongName(predicateString, index, isUseReversName);
    }

    public int FindPrevIndexAmongName(string predicateString, int index, bool isUseReversName)
    {
        return _dbSortedList.FindPrevIndexAmongName(predicateString, index, isUseReversName);
    }

    public int FindFirstIndexAmongFullNameRegexp(string regexp, bool isUseReversName)
    {
        return _dbSortedList.FindFirstIndexAmongFullNameRegexp(regexp, isUseReversName);
    }

    public int FindNextIndexAmongFullNameRegexp(string regexp, int index, bool isUseReversName)
    {
        return _dbSortedList.FindNextIndexAmongFullNameRegexp(regexp, index, isUseReversName);
    }

    public int FindPrevIndexAmongFullNameRegexp(string regexp, int index, bool isUseReversName)
    {
        return _dbSortedList.FindPrevIndexAmongFullNameRegexp(regexp, index, isUseReversName);
    }

    bool IFtmSortedList<IPerson>.IsDisposed => IsDisposed;
}
