/*
 * Keeps saved dynamic filters and colour groups as DynamicFilter rows, with their persons in
 * DynamicFilterPerson. A filter's persons come from one of three sources: its items' SQL run in
 * order by RunItems, a walk of the families from its root person in RootGroupMembers, or, for
 * custom groups, the list the caller gives. ReplacePersons writes the persons inside a savepoint
 * and adds an undo/redo step to the open command boundary. Refreshes are queued by
 * AddFilterToUpdate and held while PauseFiltersUpdate is in effect; filters marked frozen or
 * already deleted are dropped from the queue without a refresh. Colour lookups turn a person's
 * memberships into group colours, and a four-colour group gives one colour per grandparent line.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FTM.Data.DB;
using FTM.Data.DF.DataObjectProvider;
using FTM.Data.NextDB.Objects;
using FTM.Shared.Commands;
using TaldaTor.Shared.Data;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>
    /// The DynamicFilter rows and the persons of each filter, kept in the table
    /// DynamicFilterPerson (FilterID, PersonID, GroupType: the person's place in the group, e.g.
    /// the grandparent line of a four-colour group). Changes of a filter's persons are steps of
    /// the open command like the rows' own changes, so Undo restores them.
    /// </summary>
    public partial class DbDynamicFilterManager : DbDataManager<NextDbDynamicFilter>, IDbDynamicFilterManager
    {
        /// <summary>
        /// The (FilterID, PersonID) primary key allows each person only once per filter. The item
        /// manager copies from this table when it builds an item's list.
        /// </summary>
        internal const string PersonTable = "DynamicFilterPerson";

        /// <summary>OperationID of an item whose persons the result keeps only (AND); other values add them (OR).</summary>
        private const int OperationAnd = 1;

        /// <summary>
        /// Ids of filters waiting for a refresh. The set is always used under its own lock, and
        /// repeated adds of one id collapse into a single refresh.
        /// </summary>
        private readonly HashSet<int> _pending = new HashSet<int>();
        /// <summary>
        /// While this is above zero, AddFilterToUpdate only queues; ResumeFiltersUpdate drains the
        /// queue once it reaches zero.
        /// </summary>
        private int _pauseCount;
        /// <summary>
        /// Numbers the temp tables so that each call to CreateTempFilterItemListWithIDs gets a
        /// table name of its own.
        /// </summary>
        private int _tempListCount;

        public DbDynamicFilterManager(FtmDatabaseNext db)
            : base(db, NextDbDynamicFilterMetaData.Table)
        {
            // On a read-only database the person table is neither created nor written; writes here
            // go through CheckWritable.
            if (!db.IsReadOnly)
            {
                Database.Execute("CREATE TABLE IF NOT EXISTS [" + PersonTable + "] (FilterID INTEGER NOT NULL, PersonID INTEGER NOT NULL, GroupType INTEGER NOT NULL DEFAULT 0, PRIMARY KEY (FilterID, PersonID))");
                // Memberships and DeletePersonAllGroups look rows up by PersonID, which this index
                // serves.
                Database.Execute("CREATE INDEX IF NOT EXISTS [" + PersonTable + "_PersonID] ON [" + PersonTable + "] (PersonID)");
            }
            // Managers that Database does not yet have (null) are skipped by WatchTables, so they
            // are never watched.
            WatchTables();
        }

        protected override NextDbRecord NewRecordObject() => new NextDbDynamicFilter(this);

        public event EventHandler<IDbDynamicFilter> DynamicFilterUpdated;

        public event EventHandler DynamicFiltersInvalidated;

        public int ObjectsCount => Count;

        IDbDynamicFilter IDbDynamicFilterManager.Get(int id) => Get(id);

        private DbDynamicFilterItemManager Items => Database.DbDynamicFilterItemManagerImpl;

        #region Saved filters

        public IDbDynamicFilter AddDynamicFilter(IEnumerable<long> persons, string name, DynamicFilterType type, long rootPersonId,
            Color? color, bool isFroze, bool refresh)
        {
            NextDbDynamicFilter filter = Create();
            filter.Name = name;
            filter.Type = type;
            filter.RootPersonID = (int)rootPersonId;
            filter.Colors = color.HasValue ? new List<Color> { color.Value } : null;
            filter.IsFroze = isFroze;
            // The row is saved first because the person rows need the filter's id.
            filter.Save();
            // A null list means no persons. Every person gets the MemberType of the filter type,
            // and ReplacePersons raises DynamicFilterUpdated.
            ReplacePersons(filter, (persons ?? Enumerable.Empty<long>()).Select(p => new Member(p, MemberType(type))));
            // A refresh may replace the given persons with the result of the items or of the root
            // walk.
            if (refresh) RefreshFilter(filter.ID, true);
            return filter;
        }

        public void RefreshFilter(int filterId, bool raiseUpdated)
        {
            NextDbDynamicFilter filter = Get(filterId);
            if (filter == null) return;

            List<Member> members;
            // OrderNum, then id, is the order in which RunItems applies the items, and the order
            // matters for AND and exclude steps.
            var items = Items.GetAllItemsForFilter(filterId).OrderBy(i => i.OrderNum).ThenBy(i => i.ID).ToList();
            // Items take precedence: a root-based group is rebuilt from its root only when the
            // filter has no items.
            if (items.Count > 0)
                members = RunItems(items.Select(i => Tuple.Create(i.FilterItemSQL, i.IncludeFilter, i.OperationID)))
                    .Select(id => new Member(id, MemberType(filter.Type))).ToList();
            else
                members = RootGroupMembers(filter);

            // A filter without items and without a root (a custom group) keeps the persons it was given.
            if (members == null) return;
            // Each refresh adds its own undo step through ReplacePersons.
            ReplacePersons(filter, members, raiseUpdated);
        }

        public void AddFilterToUpdate(int filterId)
        {
            lock (_pending) _pending.Add(filterId);
            // The count is read without a lock. When nothing is paused, the queue is drained at
            // once on the calling thread.
            if (_pauseCount == 0) UpdatePending();
        }

        public void PauseFiltersUpdate() => Interlocked.Increment(ref _pauseCount);

        public void ResumeFiltersUpdate()
        {
            // Extra resumes are clamped: a resume without a pause goes from 0 to -1, is reset to
            // 0, and the queue is drained.
            if (Interlocked.Decrement(ref _pauseCount) <= 0)
            {
                _pauseCount = 0;
                UpdatePending();
            }
        }

        public IEnumerable<long> GetDynamicFilterPersons(int filterId) => ReadPersons(filterId).Select(m => m.PersonId).ToList();

        public int GetPersonsCountInFilterItemList(int itemId)
        {
            string list = DbDynamicFilterItemManager.ListTableName(itemId);
            // An item whose list was never copied, or has been dropped, counts 0 persons.
            return TableExists(list) ? Convert.ToInt32(Scalar("SELECT COUNT(*) FROM [" + list + "]")) : 0;
        }

        public List<int> GetPersonsFromFilterItemList(int itemId)
        {
            string list = DbDynamicFilterItemManager.ListTableName(itemId);
            return TableExists(list) ? NextDbLinks.Ids(Database, "SELECT ID FROM [" + list + "] ORDER BY ID") : new List<int>();
        }

        public string CreateTempFilterItemListWithIDs(List<int> personIds)
        {
            // SQLite temp tables belong to the connection; the counter keeps the names apart. The
            // returned SELECT can serve as an item's SQL in RunItems.
            string list = "FilterItemTemp_" + Interlocked.Increment(ref _tempListCount);
            Database.Execute("CREATE TEMP TABLE [" + list + "] (ID INTEGER PRIMARY KEY)");
            InSavepoint(() =>
            {
                // The insert has no OR IGNORE, so Distinct keeps a repeated id from breaking the
                // ID primary key.
                foreach (int id in personIds.Distinct())
                    Database.Execute("INSERT INTO temp.[" + list + "] (ID) VALUES (@p0)", id);
            });
            return "SELECT ID FROM temp.[" + list + "]";
        }

        public List<int> GetPersonsFromFilterData(List<Tuple<string, int>> applyData) =>
            RunItems(applyData.Select(d => Tuple.Create(d.Item1, d.Item2, 0))).Select(id => (int)id).ToList();

        public void RemoveAllFiltersItems(int rootFilterId, bool removeRoot)
        {
            // The items and their list tables go first, then the persons; the filter row itself is
            // removed only when removeRoot is set.
            RemoveItems(rootFilterId);
            NextDbDynamicFilter filter = Get(rootFilterId);
            if (filter == null) return;
            ReplacePersons(filter, Enumerable.Empty<Member>());
            if (removeRoot) RemoveObject(filter);
        }

        #endregion

        #region Colour groups

        /// <summary>
        /// Takes the Color1 of the first (lowest id) filter of that type rooted at the person, or
        /// null when there is none.
        /// </summary>
        public Color? ColorForGroup(long rootPersonId, DynamicFilterType type) => RootedAt(rootPersonId, type).FirstOrDefault()?.Color1;

        public IEnumerable<Color?> GetColorsForCurrentPerson(long personId) =>
            RootedAt(personId, DynamicFilterType.Person).SelectMany(f => f.Colors).Select(c => (Color?)c).ToList();

        public IEnumerable<Color> ColorsForFourColorGroup(long rootPersonId, bool includeDescendants) =>
            RootedAt(rootPersonId, FourColorType(includeDescendants)).FirstOrDefault()?.Colors ?? new List<Color>();

        /// <summary>
        /// A person in several groups gets the colours of each; from a four-colour group only the
        /// colour of its line.
        /// </summary>
        public IEnumerable<Color> GetColorsForPerson(int personId) =>
            Memberships(personId).SelectMany(m => ColorsOf(m.Filter, m.Type)).ToList();

        public Task<IEnumerable<Color>> GetColorsForPersonAsync(int personId, CancellationToken ct)
        {
            // The work runs synchronously, so the token is checked only once, before it starts.
            ct.ThrowIfCancellationRequested();
            return Task.FromResult(GetColorsForPerson(personId));
        }

        public void CreateCurrentPersonGroup(long personId, IList<Color?> colors)
        {
            var list = colors.Where(c => c.HasValue).Select(c => c.Value).ToList();
            // An existing Person group is reused; otherwise one is created that holds just this
            // person. Null colours were dropped above.
            NextDbDynamicFilter filter = RootedAt(personId, DynamicFilterType.Person).FirstOrDefault();
            if (filter == null)
                filter = (NextDbDynamicFilter)AddDynamicFilter(new[] { personId }, null, DynamicFilterType.Person, personId, null, false, false);
            filter.Colors = list;
            filter.Save();
            // This event is raised explicitly because saving the row alone does not raise
            // DynamicFilterUpdated.
            DynamicFilterUpdated?.Invoke(this, filter);
        }

        public void CreateColorGroupWoPersons(long rootPersonId, DynamicFilterType type, IEnumerable<Color> colors)
        {
            // A missing group is created unsaved; Save gives it an id, and AddFilterToUpdate then
            // builds its persons from the root unless updates are paused.
            NextDbDynamicFilter filter = RootedAt(rootPersonId, type).FirstOrDefault() ?? Create();
            filter.Type = type;
            filter.RootPersonID = (int)rootPersonId;
            filter.Colors = colors.ToList();
            filter.Save();
            AddFilterToUpdate(filter.ID);
        }

        public void DeleteGroup(long groupId)
        {
            NextDbDynamicFilter filter = Get((int)groupId);
            if (filter != null) RemoveFilter(filter);
        }

        public void DeleteGroup(long rootPersonId, DynamicFilterType type)
        {
            // Every filter of that root and type is removed, not only the first.
            foreach (NextDbDynamicFilter filter in RootedAt(rootPersonId, type)) RemoveFilter(filter);
        }

        public void DeleteAllGroups()
        {
            // RemoveFilter clears persons without raising DynamicFilterUpdated, so a single
            // DynamicFiltersInvalidated follows all the removals.
            foreach (NextDbDynamicFilter filter in GetAll()) RemoveFilter(filter);
            DynamicFiltersInvalidated?.Invoke(this, EventArgs.Empty);
        }

        public void DeletePersonAllGroups(long personId)
        {
            foreach (NextDbDynamicFilter filter in Where("RootPersonID = @p0", personId)) RemoveFilter(filter);
            // Memberships are read after the person's own groups are gone, and ToList fixes them
            // before ReplacePersons rewrites the rows being read.
            foreach (var membership in Memberships(personId).ToList())
                ReplacePersons(membership.Filter, ReadPersons(membership.Filter.ID).Where(m => m.PersonId != personId));
            DynamicFiltersInvalidated?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerable<PersonGroupBaseInfo> GetGroupsForPerson(long personId, DynamicFilterType type) =>
            Memberships(personId).Where(m => m.Filter.Type == type).Select(BaseInfo).ToList();

        public IEnumerable<PersonGroupBaseInfo> GetGroupsForPersonFourColors(long personId) =>
            Memberships(personId).Where(m => IsFourColor(m.Filter.Type)).Select(BaseInfo).ToList();

        public IEnumerable<PersonGroupBaseInfo> GetGroupsForPersonFourColorAncestorsDescendants(long personId) =>
            Memberships(personId).Where(m => m.Filter.Type == DynamicFilterType.FourColorAncestorsDescendants).Select(BaseInfo).ToList();

        public IEnumerable<long> RootPersonsInFourColorGroup(long personId, bool includeDescendants) =>
            Memberships(personId).Where(m => m.Filter.Type == FourColorType(includeDescendants))
                .Select(m => (long)m.Filter.RootPersonID).Distinct().ToList();

        public void UpdateFourColorGroup(long rootPersonId, IEnumerable<long> fatherFather, IEnumerable<long> fatherMother,
            IEnumerable<long> motherFather, IEnumerable<long> motherMother)
        {
            // A plain four-colour group is preferred over an ancestors-and-descendants one with
            // the same root.
            NextDbDynamicFilter filter = RootedAt(rootPersonId, DynamicFilterType.FourColorAncestors).FirstOrDefault()
                                         ?? RootedAt(rootPersonId, DynamicFilterType.FourColorAncestorsDescendants).FirstOrDefault();
            if (filter == null) return;
            // Each id takes the line of the list it came from. When an id appears in two lists,
            // ReplacePersons keeps the first, in FF, FM, MF, MM order.
            ReplacePersons(filter, FourColorMembers(fatherFather, fatherMother, motherFather, motherMother));
        }

        public IEnumerable<PersonGroup> GetAllGroups(bool countPersons) =>
            GetAll().Select(f => ToPersonGroup(f, f.Color1, 0, countPersons ? PersonCount(f.ID) : 0)).ToList();

        public IEnumerable<long> GetPersonsForGroup(long groupId) => GetDynamicFilterPersons((int)groupId);

        public IEnumerable<PersonGroup> GetGroups(long personId, Color color) =>
            PersonGroups(personId).Where(g => g.groupColor.HasValue && g.groupColor.Value.ToArgb() == color.ToArgb()).ToList();

        public Task<IEnumerable<PersonGroup>> GetGroupsAsync(long personId, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            return Task.FromResult<IEnumerable<PersonGroup>>(PersonGroups(personId).ToList());
        }

        public void AddPersonToGroup(PersonAddToGroupInfo info)
        {
            NextDbDynamicFilter filter = Get((int)info.GroupId);
            if (filter == null) return;
            var members = ReadPersons(filter.ID);
            // Adding a person who is already a member does nothing and raises no event.
            if (members.Any(m => m.PersonId == (int)info.PersonId)) return;
            members.Add(new Member((int)info.PersonId, info.GroupType));
            ReplacePersons(filter, members);
        }

        public void SetPersons(long groupId, IEnumerable<long> persons)
        {
            NextDbDynamicFilter filter = Get((int)groupId);
            // Every person gets the MemberType of the filter's type.
            if (filter != null) ReplacePersons(filter, persons.Select(p => new Member(p, MemberType(filter.Type))));
        }

        public long CreateCustomGroup(IEnumerable<long> persons, Color? color, string name) =>
            AddDynamicFilter(persons, name, DynamicFilterType.Custom, 0, color, false, false).ID;

        public void UpdateCustomGroup(long groupId, Color? color, string name, IEnumerable<long> persons)
        {
            NextDbDynamicFilter filter = Get((int)groupId);
            if (filter == null) return;
            filter.Name = name;
            filter.Colors = color.HasValue ? new List<Color> { color.Value } : null;
            filter.Save();
            // Given persons raise DynamicFilterUpdated through ReplacePersons; otherwise it is
            // raised here so listeners see the new name and colour.
            if (persons != null) SetPersons(groupId, persons);
            else DynamicFilterUpdated?.Invoke(this, filter);
        }

        /// <summary>
        /// The member of the group that is the farthest ancestor of the person: the group's
        /// persons are followed up from the person through parents; the person itself when it has
        /// no ancestor in the group.
        /// </summary>
        public long GetOldestAncestorIdInPersonGroup(long groupId, long personId)
        {
            // Only parents that are group members are followed, so a non-member parent ends that
            // line. Example: person 10 has parents 20 (member) and 21 (not); 20's parent 30 is a
            // member; the result is 30.
            var members = new HashSet<long>(GetDynamicFilterPersons((int)groupId));
            long oldest = personId;
            var generation = new List<long> { personId };
            // The seen set stops the walk from looping on a cycle and from visiting a person
            // twice.
            var seen = new HashSet<long> { personId };
            while (generation.Count > 0)
            {
                var next = generation.SelectMany(ParentsOf).Where(p => members.Contains(p) && seen.Add(p)).ToList();
                // The first person of each newer generation wins: the preferred family first, the
                // father before the mother.
                if (next.Count > 0) oldest = next[0];
                generation = next;
            }
            return oldest;
        }

        #endregion

        #region Persons of a filter

        /// <summary>One person of a filter and its place in the group.</summary>
        private struct Member
        {
            public Member(long personId, GroupType type)
            {
                PersonId = personId;
                Type = type;
            }

            public long PersonId { get; }
            public GroupType Type { get; }
        }

        private sealed class Membership
        {
            public NextDbDynamicFilter Filter;
            public GroupType Type;
        }

        private List<Member> ReadPersons(int filterId) =>
            Pairs("SELECT PersonID, GroupType FROM [" + PersonTable + "] WHERE FilterID = @p0 ORDER BY rowid", filterId)
                .Select(p => new Member(p.Key, (GroupType)p.Value)).ToList();

        private int PersonCount(int filterId) =>
            Convert.ToInt32(Scalar("SELECT COUNT(*) FROM [" + PersonTable + "] WHERE FilterID = @p0", filterId));

        /// <summary>Makes these the filter's persons (the first entry of a person wins), as a step of the open command.</summary>
        private void ReplacePersons(NextDbDynamicFilter filter, IEnumerable<Member> members, bool raiseUpdated = true)
        {
            Database.CheckWritable();
            var seen = new HashSet<long>();
            // When a person appears more than once, the first entry is kept, along with its
            // GroupType.
            List<Member> newMembers = members.Where(m => seen.Add(m.PersonId)).ToList();
            // The old persons are read before the write so that undo can restore them.
            List<Member> oldMembers = ReadPersons(filter.ID);
            WritePersons(filter, newMembers, raiseUpdated);
            // Undo writes the old persons and redo the new ones; both raise DynamicFilterUpdated
            // even when raiseUpdated was false.
            CommandManager.Current.CurrentBoundary?.Add(() => WritePersons(filter, oldMembers, true), () => WritePersons(filter, newMembers, true));
        }

        private void WritePersons(NextDbDynamicFilter filter, List<Member> members, bool raiseUpdated)
        {
            // Delete and insert share one savepoint, so a failed insert leaves the previous
            // persons in place.
            InSavepoint(() =>
            {
                Database.Execute("DELETE FROM [" + PersonTable + "] WHERE FilterID = @p0", filter.ID);
                foreach (Member member in members)
                    Database.Execute("INSERT INTO [" + PersonTable + "] (FilterID, PersonID, GroupType) VALUES (@p0, @p1, @p2)", filter.ID, member.PersonId, (int)member.Type);
            });
            if (raiseUpdated) DynamicFilterUpdated?.Invoke(this, filter);
        }

        private void RemoveFilter(NextDbDynamicFilter filter)
        {
            // The items, the persons (without an event) and then the filter row are removed, each
            // step adding its own undo entry.
            RemoveItems(filter.ID);
            ReplacePersons(filter, Enumerable.Empty<Member>(), false);
            RemoveObject(filter);
        }

        /// <summary>Removes the filter's items, with the person lists they own.</summary>
        private void RemoveItems(int filterId)
        {
            foreach (IDbDynamicFilterItem item in Items.GetAllItemsForFilter(filterId))
            {
                // Only items with IncludeID 1 have their FilterItemList table dropped.
                if (item.IncludeID == 1) Items.RemoveFilterList(item.ID);
                Items.RemoveObject(item);
            }
        }

        /// <summary>The filters that hold the person, with the person's place in each.</summary>
        private IEnumerable<Membership> Memberships(long personId) =>
            Pairs("SELECT FilterID, GroupType FROM [" + PersonTable + "] WHERE PersonID = @p0 ORDER BY FilterID", personId)
                .Select(p => new Membership { Filter = Get((int)p.Key), Type = (GroupType)p.Value }).Where(m => m.Filter != null);

        /// <summary>The first two columns of a query's rows (values as @p0, ...), null read as 0.</summary>
        private List<KeyValuePair<long, long>> Pairs(string sql, params object[] args)
        {
            var pairs = new List<KeyValuePair<long, long>>();
            using (var cmd = Database.CreateCommand(sql, args))
            using (var reader = cmd.ExecuteReader())
                while (reader.Read())
                    pairs.Add(new KeyValuePair<long, long>(reader.IsDBNull(0) ? 0 : reader.GetInt64(0), reader.IsDBNull(1) ? 0 : reader.GetInt64(1)));
            return pairs;
        }

        /// <summary>The person's colours in a group: the colour of its line in a four-colour group, else all the group's colours.</summary>
        private static IEnumerable<Color> ColorsOf(NextDbDynamicFilter filter, GroupType type)
        {
            IList<Color> colors = filter.Colors;
            // Non-four-colour groups give all their colours.
            if (!IsFourColor(filter.Type)) return colors;
            int index = LineIndex(type);
            // Colours [red, blue, green, yellow] give green for an MF member. A type without a
            // line, or a list too short for the index, gives none.
            return index >= 0 && index < colors.Count ? new[] { colors[index] } : Enumerable.Empty<Color>();
        }

        private IEnumerable<PersonGroup> PersonGroups(long personId)
        {
            foreach (Membership membership in Memberships(personId))
            {
                IList<Color> colors = membership.Filter.Colors;
                foreach (Color color in ColorsOf(membership.Filter, membership.Type))
                    yield return ToPersonGroup(membership.Filter, color, Math.Max(0, colors.IndexOf(color)), 0);
            }
        }

        private static PersonGroup ToPersonGroup(NextDbDynamicFilter filter, Color? color, int colorIndex, long personsCount) =>
            new PersonGroup
            {
                GroupID = filter.ID,
                Type = filter.Type,
                RootPersonID = filter.RootPersonID,
                Name = filter.Name,
                groupColor = color,
                ColorIndex = colorIndex,
                PersonsCount = personsCount,
            };

        private static PersonGroupBaseInfo BaseInfo(Membership membership) =>
            new PersonGroupBaseInfo(membership.Filter.ID, membership.Filter.RootPersonID, membership.Type);

        private List<NextDbDynamicFilter> RootedAt(long rootPersonId, DynamicFilterType type) =>
            Where("RootPersonID = @p0 AND Type = @p1", rootPersonId, (int)type);

        private static bool IsFourColor(DynamicFilterType type) =>
            type == DynamicFilterType.FourColorAncestors || type == DynamicFilterType.FourColorAncestorsDescendants;

        private static DynamicFilterType FourColorType(bool includeDescendants) =>
            includeDescendants ? DynamicFilterType.FourColorAncestorsDescendants : DynamicFilterType.FourColorAncestors;

        private static int LineIndex(GroupType type)
        {
            switch (type)
            {
                // The index order FF, FM, MF, MM matches the order of a four-colour group's colour
                // list.
                case GroupType.FFAncestors: return 0;
                case GroupType.FMAncestors: return 1;
                case GroupType.MFAncestors: return 2;
                case GroupType.MMAncestors: return 3;
                default: return -1;
            }
        }

        /// <summary>The place of the persons of a filter of that type (four-colour lines are given per person).</summary>
        private static GroupType MemberType(DynamicFilterType type)
        {
            // Person, Custom and the four-colour types fall to None; four-colour lines are set per
            // person by FourColorMembers.
            switch (type)
            {
                case DynamicFilterType.Ancestors: return GroupType.Ancestors;
                case DynamicFilterType.Descendants: return GroupType.Descendants;
                case DynamicFilterType.Descenders: return GroupType.Descenders;
                case DynamicFilterType.AncestorsDescendants: return GroupType.AncestorsDescendants;
                case DynamicFilterType.Ancestors_DirectLine: return GroupType.DirectAncestors;
                case DynamicFilterType.Descendants_DirectLine: return GroupType.DirectDescendants;
                case DynamicFilterType.FamilyGroup: return GroupType.FamilyGroup;
                case DynamicFilterType.KinshipDeep: return GroupType.Kinship;
                default: return GroupType.None;
            }
        }

        private static IEnumerable<Member> FourColorMembers(IEnumerable<long> fatherFather, IEnumerable<long> fatherMother,
            IEnumerable<long> motherFather, IEnumerable<long> motherMother)
        {
            // The concatenation order decides which line wins in ReplacePersons when a person is
            // in two lines.
            return fatherFather.Select(p => new Member(p, GroupType.FFAncestors))
                .Concat(fatherMother.Select(p => new Member(p, GroupType.FMAncestors)))
                .Concat(motherFather.Select(p => new Member(p, GroupType.MFAncestors)))
                .Concat(motherMother.Select(p => new Member(p, GroupType.MMAncestors)));
        }

        #endregion

        #region Running filters

        /// <summary>
        /// Runs (SQL, include flag, operation) triples in order over a growing result: an include
        /// adds the query's persons (OperationID 1: keeps only them), an exclude removes them.
        /// Empty SQL is skipped. The result is in ascending id order.
        /// </summary>
        private List<long> RunItems(IEnumerable<Tuple<string, int, int>> items)
        {
            // The result starts empty, so an AND or an exclude as the first item leaves it empty.
            // Example: include {1,2,3}, AND {2,3,4}, exclude {3} gives {2}.
            var result = new HashSet<long>();
            foreach (var item in items)
            {
                if (string.IsNullOrWhiteSpace(item.Item1)) continue;
                var ids = NextDbLinks.Ids(Database, item.Item1).Select(id => (long)id);
                // An include flag of zero or less marks an exclude.
                if (item.Item2 <= 0) result.ExceptWith(ids);
                else if (item.Item3 == OperationAnd) result.IntersectWith(ids);
                else result.UnionWith(ids);
            }
            return result.OrderBy(id => id).ToList();
        }

        private void UpdatePending()
        {
            while (true)
            {
                int filterId;
                lock (_pending)
                {
                    if (_pending.Count == 0) return;
                    // One id is taken per pass under the lock; the refresh runs outside the lock,
                    // so other threads can queue ids meanwhile, and the loop ends when the set is
                    // empty.
                    filterId = _pending.First();
                    _pending.Remove(filterId);
                }
                NextDbDynamicFilter filter = Get(filterId);
                // Frozen or deleted filters are dropped from the queue without a refresh.
                if (filter != null && !filter.IsFroze) RefreshFilter(filterId, true);
            }
        }

        /// <summary>
        /// Raises DynamicFiltersInvalidated when a row of a table that some filter item names in
        /// its TableIDMask changes.
        /// </summary>
        private void WatchTables()
        {
            var watched = new DbDataManager[]
            {
                Database.DbPersonManagerImpl, Database.DbFactManagerImpl, Database.DbFactTypeManagerImpl,
                Database.DbRelationshipManagerImpl, Database.DbChildRelationshipManagerImpl, Database.DbPersonExternalManagerImpl,
                Database.DbPlaceManagerImpl, Database.DbMasterSourceManagerImpl, Database.DbCitationManagerImpl,
                Database.DbCitationLinkManagerImpl, Database.DbRepositoryManagerImpl, Database.DbPublicationManagerImpl,
                Database.DbMediaFileManagerImpl, Database.DbMediaLinkManagerImpl, Database.DbNoteManagerImpl,
                Database.DbTaskManagerImpl, Database.DbTagManagerImpl, Database.DbTagLinkManagerImpl,
                Database.DbWebLinkManagerImpl,
            };
            foreach (DbDataManager manager in watched.Where(m => m != null))
            {
                // The same 1 << LinkTableID encoding is used in the items' TableIDMask. A table
                // with LinkTableID 2 has bit 0b100.
                long bit = 1L << manager.Table.LinkTableID;
                manager.Saved += (sender, e) =>
                {
                    // The union of the masks is queried on every save of a watched row, but only
                    // when the event has subscribers.
                    if (DynamicFiltersInvalidated != null && (Items.AllTablesMask() & bit) != 0)
                        DynamicFiltersInvalidated(this, EventArgs.Empty);
                };
            }
        }

        private bool TableExists(string name) =>
            Convert.ToInt32(Scalar("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @p0", name)) > 0;

        /// <summary>Runs the writes as one unit; a savepoint also nests in a transaction the caller opened.</summary>
        private void InSavepoint(Action writes)
        {
            Database.Execute("SAVEPOINT DynamicFilterPersons");
            try
            {
                writes();
            }
            catch
            {
                // A failure rolls the writes back to the savepoint, releases it, and rethrows the
                // original exception.
                Database.Execute("ROLLBACK TO DynamicFilterPersons");
                Database.Execute("RELEASE DynamicFilterPersons");
                throw;
            }
            Database.Execute("RELEASE DynamicFilterPersons");
        }

        #endregion
    }
}
