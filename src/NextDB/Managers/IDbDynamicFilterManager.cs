using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using FTM.Data.DB;
using FTM.Data.DF.DataObjectProvider;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>
    /// The dynamic filters: saved filters whose items select persons by SQL, and colour groups
    /// (a person's colours, the ancestors or descendants of a root person, four-colour ancestor
    /// lines, custom groups). Each filter keeps the list of its persons; "group" and "filter" name
    /// the same rows.
    /// </summary>
    public interface IDbDynamicFilterManager
    {
        event EventHandler<DataEventArgs> Saved;

        /// <summary>The persons (or colours) of a filter changed.</summary>
        event EventHandler<IDbDynamicFilter> DynamicFilterUpdated;

        /// <summary>A table that filter items depend on changed, or many filters changed at once.</summary>
        event EventHandler DynamicFiltersInvalidated;

        int ObjectsCount { get; }

        IDbDynamicFilter Get(int id);

        /// <summary>Stores a new filter with these persons; with refresh its items are run at once.</summary>
        IDbDynamicFilter AddDynamicFilter(IEnumerable<long> persons, string name, DynamicFilterType type, long rootPersonId,
            Color? color, bool isFroze, bool refresh);

        /// <summary>Runs the filter's items (or rebuilds a colour group from its root) and stores its persons.</summary>
        void RefreshFilter(int filterId, bool raiseUpdated);

        /// <summary>Queues a filter for refresh; queued filters are refreshed at once unless updates are paused.</summary>
        void AddFilterToUpdate(int filterId);

        void PauseFiltersUpdate();

        /// <summary>Ends a pause; the last one refreshes the filters queued meanwhile.</summary>
        void ResumeFiltersUpdate();

        IEnumerable<long> GetDynamicFilterPersons(int filterId);

        int GetPersonsCountInFilterItemList(int itemId);

        List<int> GetPersonsFromFilterItemList(int itemId);

        /// <summary>Stores the ids in a temporary list (kept while the tree is open); returns the SQL that selects them.</summary>
        string CreateTempFilterItemListWithIDs(List<int> personIds);

        /// <summary>Runs (SQL, include flag) pairs in order: above zero adds the persons, otherwise removes them.</summary>
        List<int> GetPersonsFromFilterData(List<Tuple<string, int>> applyData);

        /// <summary>Removes the filter's items (and their lists); removeRoot removes the filter too.</summary>
        void RemoveAllFiltersItems(int rootFilterId, bool removeRoot);

        Color? ColorForGroup(long rootPersonId, DynamicFilterType type);

        IEnumerable<Color?> GetColorsForCurrentPerson(long personId);

        IEnumerable<Color> ColorsForFourColorGroup(long rootPersonId, bool includeDescendants);

        IEnumerable<Color> GetColorsForPerson(int personId);

        Task<IEnumerable<Color>> GetColorsForPersonAsync(int personId, CancellationToken ct);

        void CreateCurrentPersonGroup(long personId, IList<Color?> colors);

        void CreateColorGroupWoPersons(long rootPersonId, DynamicFilterType type, IEnumerable<Color> colors);

        void DeleteGroup(long groupId);

        void DeleteGroup(long rootPersonId, DynamicFilterType type);

        void DeleteAllGroups();

        void DeletePersonAllGroups(long personId);

        long GetOldestAncestorIdInPersonGroup(long groupId, long personId);

        IEnumerable<PersonGroupBaseInfo> GetGroupsForPerson(long personId, DynamicFilterType type);

        IEnumerable<PersonGroupBaseInfo> GetGroupsForPersonFourColors(long personId);

        IEnumerable<PersonGroupBaseInfo> GetGroupsForPersonFourColorAncestorsDescendants(long personId);

        IEnumerable<long> RootPersonsInFourColorGroup(long personId, bool includeDescendants);

        void UpdateFourColorGroup(long rootPersonId, IEnumerable<long> fatherFather, IEnumerable<long> fatherMother,
            IEnumerable<long> motherFather, IEnumerable<long> motherMother);

        IEnumerable<PersonGroup> GetAllGroups(bool countPersons);

        IEnumerable<long> GetPersonsForGroup(long groupId);

        IEnumerable<PersonGroup> GetGroups(long personId, Color color);

        Task<IEnumerable<PersonGroup>> GetGroupsAsync(long personId, CancellationToken ct);

        void AddPersonToGroup(PersonAddToGroupInfo info);

        void SetPersons(long groupId, IEnumerable<long> persons);

        long CreateCustomGroup(IEnumerable<long> persons, Color? color, string name);

        void UpdateCustomGroup(long groupId, Color? color, string name, IEnumerable<long> persons);
    }
}
