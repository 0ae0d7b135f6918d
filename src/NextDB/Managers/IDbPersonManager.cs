using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FTM.Data.DB;
using FTM.Data.NextDB.Sort;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The person rows of the tree, their searches and the ancestry queries over them.</summary>
    public interface IDbPersonManager
    {
        event EventHandler<DataEventArgs> PersonSaved;

        IDbPerson Get(int id);

        IList<IDbPerson> GetAll();

        IList<int> GetAllIDs();

        int PersonCount { get; }

        /// <summary>A new person row, saved; a valid id and a non-empty guid are kept for the row.</summary>
        IDbPerson CreatePerson(int id, Guid guid);

        /// <summary>Deletes the person with the person's facts, child links, external ids and the rows that belong to the person.</summary>
        void RemoveObject(IDbDataObject obj);

        /// <summary>The persons each word of whose query occurs in their name, by reversed name, without the excluded ones, from startIndex (count 0 or less: all).</summary>
        IEnumerable<IDbPerson> Search(string query, int startIndex, int count, PersonID[] idsToExclude);

        /// <summary>Each surname in use, with the number of persons that have it.</summary>
        IDictionary<string, int> GetSurnames();

        /// <summary>A live list of all persons, sorted by the sort orders in turn (order, ascending, parameter).</summary>
        Task<IDbUpdatablePersonSortedList> GetSortedBySortOrder<T>(IEnumerable<Tuple<PersonSortOrder, bool, T>> sortParams);

        /// <summary>As GetSortedBySortOrder, with a row for each also-known-as name too.</summary>
        Task<IPersonWithAKAEntitiesSortedList> GetSortedPeopleWithAKAEntities<T>(IEnumerable<Tuple<PersonSortOrder, bool, T>> sortParams);

        /// <summary>The birth year of each person that has one (only the persons in idFilter when given; with addAka once more for each also-known-as row of the person), sorted.</summary>
        List<int> GetAllSortedBirthDateYears(bool ascending, bool addAka, IList<int> idFilter);

        List<int> GetAllSortedDeathDateYears(bool ascending, bool addAka, IList<int> idFilter);

        List<int> GetAllSortedMarriageDateYears(bool ascending, bool addAka, IList<int> idFilter);

        /// <summary>The persons that cite the citation with their own facts.</summary>
        IList<IDbPerson> GetAssociatedPeople(IDbSource citation);

        /// <summary>The persons that cite the citation with their own facts or with the facts of their relationships.</summary>
        IEnumerable<IDbPerson> GetAllAssociatedPeople(IDbSource citation);

        /// <summary>The persons one of whose facts has a citation.</summary>
        IEnumerable<IDbPerson> AllPeopleWithSources { get; }

        /// <summary>The persons that have media attached.</summary>
        IEnumerable<IDbPerson> AllPeopleWithMedia { get; }

        /// <summary>The person of the external id row with that id, or null.</summary>
        int? GetPersonByPersonExternalId(int personExternalRecordId);

        /// <summary>For each person with email facts, the addresses that pass the check.</summary>
        IDictionary<long, IList<string>> GetPersonsEmailFacts(Predicate<string> isEmailValid);

        /// <summary>The father's father's line: the person, the father, the father's father and his ancestors (with descendants: and their descendants).</summary>
        IEnumerable<int> GetFourColorsFFAscendants(PersonID rootPersonId, bool withDescendants = false);

        /// <summary>The father's mother's line: the person, the father, the father's mother and her ancestors.</summary>
        IEnumerable<int> GetFourColorsFMAscendants(PersonID rootPersonId, bool withDescendants = false);

        /// <summary>The mother's father's line: the person, the mother, the mother's father and his ancestors.</summary>
        IEnumerable<int> GetFourColorsMFAscendants(PersonID rootPersonId, bool withDescendants = false);

        /// <summary>The mother's mother's line: the person, the mother, the mother's mother and her ancestors.</summary>
        IEnumerable<int> GetFourColorsMMAscendants(PersonID rootPersonId, bool withDescendants = false);

        /// <summary>All descendants of the person (not the person).</summary>
        List<long> GetAllDescendants(PersonID rootPersonId);

        /// <summary>The person and all the person's ancestors.</summary>
        IEnumerable<int> GetAncestorsByRootPersonId(int rootPersonId);

        /// <summary>The person and all the person's descendants.</summary>
        IEnumerable<int> GetDescendantsByRootPersonId(int rootPersonId);

        /// <summary>Calls the action with the id of every person.</summary>
        void IteratePersonID(Action<int> action);

        /// <summary>The first person after the given one in id order (wrapping to the first), other than it; null when there is none.</summary>
        IDbPerson GetFirstPerson(int fromPersonId);

        /// <summary>The ids of the persons with those persistent ids.</summary>
        IDictionary<Guid, int> GetPersonIdsByGuids(params Guid[] guids);
    }

    /// <summary>The persons the reports list.</summary>
    public interface IDbPersonManagerForReports
    {
        /// <summary>The persons that have a surname, by surname.</summary>
        IEnumerable<IDbPerson> GetAllPersonsForSurmaneReport();

        /// <summary>All persons, by reversed name.</summary>
        IEnumerable<IDbPerson> GetAllPersonsForListOfIndividualsReport();

        /// <summary>All persons, in id order.</summary>
        IEnumerable<IDbPerson> GetAllPersonsForDataErrorsReport();

        /// <summary>The persons that have LDS ordinance facts (of their own or of their relationships), by reversed name.</summary>
        IEnumerable<IDbPerson> GetAllPersonsForLdsSummaryReport();
    }
}
