/*
 * Stores person rows and answers the person queries of lists, reports and charts, mostly with SQL
 * over the Person, Fact, Relationship, ChildRelationship and link tables. ListenToFacts hooks
 * OnFactSaved to the fact manager, so saving a name, sex, birth, death or email fact of a person
 * calls Refresh. Refresh rewrites the person's copied columns and saves the person only when a
 * value differs. RemoveObject deletes a person with its facts, child links and external ids, and
 * clears it from relationships; during that, _removing makes Refresh skip the person. Family-tree
 * queries load all parent-child links once into a Family and walk them breadth first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers.Extended;
using FTM.Data.NextDB.Objects;
using FTM.Data.NextDB.Sort;
using FTM.Shared.Commands;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;
using P = FTM.Data.NextDB.Objects.NextDbPersonMetaData;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>
    /// The Person table. The name, sex, birth, death and email columns of a person repeat the
    /// person's preferred facts of those types (or the first fact of the type when none is
    /// preferred): whenever such a fact is saved, the manager writes them again and saves the
    /// person, so PersonSaved reports the change (undo and redo replay the saved rows instead).
    /// </summary>
    public class DbPersonManager : DbDataManager<NextDbPerson>, IDbPersonManager, IDbPersonManagerForReports, IExtendedDbPersonManager
    {
        /// <summary>A person born longer ago than this many years is taken as dead.</summary>
        internal const int MaxLifeYears = 110;

        /// <summary>The age from which a person is an adult.</summary>
        internal const int AdultYears = 18;

        /// <summary>The fact types that the person columns repeat.</summary>
        private static readonly int[] ColumnFactTypes =
            { CoreFactTypeId.Name, CoreFactTypeId.Sex, CoreFactTypeId.Birth, CoreFactTypeId.Death, CoreFactTypeId.Email };

        /// <summary>The tags of the LDS ordinance fact types.</summary>
        private static readonly string[] LdsTags = { "BAPL", "CONL", "ENDL", "INIT", "SLGC", "SLGS" };

        /// <summary>
        /// Ids of persons whose cascading delete is running; RemoveObject adds and removes them,
        /// and IsBeingRemoved lets Refresh skip those persons.
        /// </summary>
        private readonly HashSet<int> _removing = new HashSet<int>();

        public DbPersonManager(FtmDatabaseNext database)
            : base(database, NextDbPersonMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbPerson(this);

        /// <summary>
        /// The Person table's LinkTableID: the value other tables store next to a LinkID to mean
        /// that the owner is a person.
        /// </summary>
        private int PersonTable => Table.LinkTableID;

        public event EventHandler<DataEventArgs> PersonSaved
        {
            add => Saved += value;
            remove => Saved -= value;
        }

        IDbPerson IDbPersonManager.Get(int id) => Get(id);

        IList<IDbPerson> IDbPersonManager.GetAll() => GetAll().Cast<IDbPerson>().ToList();

        /// <summary>
        /// Reads ids straight from the table in ascending order, without loading person objects.
        /// </summary>
        public IList<int> GetAllIDs() => NextDbLinks.Ids(Database, "SELECT ID FROM [Person] ORDER BY ID");

        public int PersonCount => Count;

        public IDbPerson CreatePerson(int id, Guid guid)
        {
            var person = Create();
            // A positive id is written into column 0 as the row id; 0 or less leaves the id as
            // Create set it. An empty Guid is replaced by a new one.
            if (id > 0) person.Data[0] = id;
            person.Guid = guid == Guid.Empty ? Guid.NewGuid() : guid;
            // CreateDate holds Unix time in whole seconds; the cast to int drops the fraction.
            person.Data[P.CreateDate] = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            person.Save();
            return person;
        }

        public new void RemoveObject(IDbDataObject obj)
        {
            // Because this hides rather than overrides the base method, the cascade runs only for
            // calls made through this type. A second call for the same person while its delete
            // runs finds the id already in _removing and skips the cascade.
            if (obj is NextDbPerson person && person.ID > 0 && _removing.Add(person.ID))
            {
                try
                {
                    var facts = Database.DbFactManagerImpl;
                    // OrderBy on a bool puts false first, so non-preferred facts are removed
                    // before the preferred ones.
                    foreach (var fact in facts.FactsOf(PersonTable, person.ID).OrderBy(f => f.IsPreferred))
                        facts.RemoveObject(fact);
                    foreach (var link in Database.DbChildRelationshipManagerImpl.OfChild(person.ID))
                        Database.DbChildRelationshipManagerImpl.RemoveObject(link);
                    // Relationships are kept, not deleted: the person's side is set to 0 and
                    // saved, so the other partner's relationship row remains.
                    foreach (var relationship in Database.DbRelationshipManagerImpl.OfPerson(person.ID))
                    {
                        if (relationship.Person1ID == person.ID) relationship.Person1ID = 0;
                        if (relationship.Person2ID == person.ID) relationship.Person2ID = 0;
                        relationship.Save();
                    }
                    foreach (var external in Database.DbPersonExternalManagerImpl.OfPerson(person.ID))
                        Database.DbPersonExternalManagerImpl.RemoveObject(external);
                    FactOwner.RemoveAllLinked(person);
                    // The person row itself goes last, after the rows that point to it.
                    base.RemoveObject(obj);
                }
                finally
                {
                    // Runs even when a step throws, so a failed delete does not leave Refresh
                    // skipping this person.
                    _removing.Remove(person.ID);
                }
                return;
            }
            base.RemoveObject(obj);
        }

        /// <summary>True while the person is being deleted (its follow-up changes are not made).</summary>
        internal bool IsBeingRemoved(int personId) => _removing.Contains(personId);

        public IEnumerable<IDbPerson> Search(string query, int startIndex, int count, PersonID[] idsToExclude)
        {
            // Each word must appear somewhere in FullName (the LIKE terms are joined with AND).
            // Backslash, % and _ are escaped so they match literally: the word ann_e becomes
            // %ann\_e%.
            var words = (query ?? string.Empty).Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
            var where = new List<string>();
            var args = new List<object>();
            foreach (var word in words)
            {
                where.Add("FullName LIKE @p" + args.Count + " ESCAPE '\\'");
                args.Add("%" + word.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_") + "%");
            }
            // Excluded ids are ints, limited to positive values, so they can be joined into the
            // SQL text directly.
            var excluded = (idsToExclude ?? new PersonID[0]).Select(id => (int)id).Where(id => id > 0).ToList();
            if (excluded.Count > 0) where.Add("ID NOT IN (" + string.Join(",", excluded) + ")");
            // Parameter numbers continue after the word parameters: with two words, LIMIT is @p2
            // and OFFSET @p3.
            string sql = "SELECT ID FROM [Person]" + (where.Count > 0 ? " WHERE " + string.Join(" AND ", where) : "") +
                         " ORDER BY SortName, ID LIMIT @p" + args.Count + " OFFSET @p" + (args.Count + 1);
            // A count of 0 or less becomes LIMIT -1, which SQLite reads as no limit; a negative
            // start index becomes 0.
            args.Add(count > 0 ? count : -1);
            args.Add(Math.Max(0, startIndex));
            // Ids that Get cannot load are dropped, so a page may hold fewer than count persons.
            return NextDbLinks.Ids(Database, sql, args.ToArray()).Select(id => (IDbPerson)Get(id)).Where(p => p != null).ToList();
        }

        public IDictionary<string, int> GetSurnames()
        {
            var surnames = new Dictionary<string, int>();
            // Only non-empty family names are counted, each mapped to its number of persons.
            using (var cmd = Database.CreateCommand("SELECT FamilyName, COUNT(*) FROM [Person] WHERE FamilyName IS NOT NULL AND FamilyName <> '' GROUP BY FamilyName"))
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read()) surnames[reader.GetString(0)] = Convert.ToInt32(reader.GetValue(1));
            }
            return surnames;
        }

        public Task<IDbUpdatablePersonSortedList> GetSortedBySortOrder<T>(IEnumerable<Tuple<PersonSortOrder, bool, T>> sortParams)
        {
            var orders = (sortParams ?? Enumerable.Empty<Tuple<PersonSortOrder, bool, T>>()).ToList();
            // The sort runs inside the delegate handed to the list, not here; the returned Task is
            // already completed.
            IDbUpdatablePersonSortedList list = new DbPersonSortedList(this, () => PersonSortKeys.Sort(PersonRows(false), orders));
            return Task.FromResult(list);
        }

        public Task<IPersonWithAKAEntitiesSortedList> GetSortedPeopleWithAKAEntities<T>(IEnumerable<Tuple<PersonSortOrder, bool, T>> sortParams)
        {
            var orders = (sortParams ?? Enumerable.Empty<Tuple<PersonSortOrder, bool, T>>()).ToList();
            // With aka true, PersonRows adds one extra row per also-known-as fact, so a person can
            // appear several times under different names.
            IPersonWithAKAEntitiesSortedList list = new DbPersonWithAKASortedList(this, () => PersonSortKeys.Sort(PersonRows(true), orders));
            return Task.FromResult(list);
        }

        public List<int> GetAllSortedBirthDateYears(bool ascending, bool addAka, IList<int> idFilter) =>
            Years(p => p.BirthYear, ascending, addAka, idFilter);

        public List<int> GetAllSortedDeathDateYears(bool ascending, bool addAka, IList<int> idFilter) =>
            Years(p => p.DeathYear, ascending, addAka, idFilter);

        /// <summary>
        /// The marriage year is parsed from the person's MarriageDate text; a missing or
        /// unparseable date gives 0, which Years leaves out.
        /// </summary>
        public List<int> GetAllSortedMarriageDateYears(bool ascending, bool addAka, IList<int> idFilter) =>
            Years(p => Date.Parse(p.MarriageDate)?.Year ?? 0, ascending, addAka, idFilter);

        public IList<IDbPerson> GetAssociatedPeople(IDbSource citation)
        {
            if (citation == null || citation.ID <= 0) return new List<IDbPerson>();
            string links = Database.DbCitationLinkManagerImpl.Table.TableName;
            // The first branch finds persons with a fact that cites the source; the second finds
            // persons cited directly. UNION drops repeated ids.
            var ids = NextDbLinks.Ids(Database,
                "SELECT f.LinkID FROM [" + links + "] l JOIN [Fact] f ON f.ID = l.LinkID WHERE l.SourceID = @p0 AND l.LinkTableID = @p1 AND f.LinkTableID = @p2 " +
                "UNION SELECT LinkID FROM [" + links + "] WHERE SourceID = @p0 AND LinkTableID = @p2",
                citation.ID, NextDbFactMetaData.Table.LinkTableID, PersonTable);
            return People(ids);
        }

        public IEnumerable<IDbPerson> GetAllAssociatedPeople(IDbSource citation)
        {
            if (citation == null || citation.ID <= 0) return new List<IDbPerson>();
            string links = Database.DbCitationLinkManagerImpl.Table.TableName;
            // Adds both partners of each relationship whose facts cite the source to the persons
            // GetAssociatedPeople finds; ids already in the list are not added twice.
            var ids = NextDbLinks.Ids(Database,
                "SELECT r.Person1ID FROM [" + links + "] l JOIN [Fact] f ON f.ID = l.LinkID JOIN [Relationship] r ON r.ID = f.LinkID " +
                "WHERE l.SourceID = @p0 AND l.LinkTableID = @p1 AND f.LinkTableID = @p2 " +
                "UNION SELECT r.Person2ID FROM [" + links + "] l JOIN [Fact] f ON f.ID = l.LinkID JOIN [Relationship] r ON r.ID = f.LinkID " +
                "WHERE l.SourceID = @p0 AND l.LinkTableID = @p1 AND f.LinkTableID = @p2",
                citation.ID, NextDbFactMetaData.Table.LinkTableID, NextDbRelationshipMetaData.Table.LinkTableID);
            var people = GetAssociatedPeople(citation).ToList();
            people.AddRange(People(ids.Where(id => people.All(p => p.ID != id))));
            return people;
        }

        public IEnumerable<IDbPerson> AllPeopleWithSources
        {
            get
            {
                string links = Database.DbCitationLinkManagerImpl.Table.TableName;
                // Persons with at least one cited fact of their own, or cited directly; UNION
                // drops repeats.
                return People(NextDbLinks.Ids(Database,
                    "SELECT f.LinkID FROM [Fact] f WHERE f.LinkTableID = @p0 AND f.ID IN (SELECT LinkID FROM [" + links + "] WHERE LinkTableID = @p1) " +
                    "UNION SELECT LinkID FROM [" + links + "] WHERE LinkTableID = @p0",
                    PersonTable, NextDbFactMetaData.Table.LinkTableID));
            }
        }

        public IEnumerable<IDbPerson> AllPeopleWithMedia =>
            People(NextDbLinks.Ids(Database, "SELECT DISTINCT LinkID FROM [" + Database.DbMediaLinkManagerImpl.Table.TableName + "] WHERE LinkTableID = @p0", PersonTable));

        public int? GetPersonByPersonExternalId(int personExternalRecordId)
        {
            // The argument is the id of a PersonExternal row, not an outside-service id; a missing
            // row or a person id of 0 gives null.
            int personId = Database.DbPersonExternalManagerImpl.Get(personExternalRecordId)?.PersonID ?? 0;
            return personId > 0 ? personId : (int?)null;
        }

        public IDictionary<long, IList<string>> GetPersonsEmailFacts(Predicate<string> isEmailValid)
        {
            var result = new Dictionary<long, IList<string>>();
            foreach (var fact in Database.DbFactManagerImpl.FactsOfTypes(PersonTable, CoreFactTypeId.Email))
            {
                string address = fact.Text?.Trim();
                // Addresses are trimmed. Blank ones, those of an owner id of 0 or less and those
                // the predicate rejects are skipped; a null predicate accepts all.
                if (fact.LinkId <= 0 || string.IsNullOrEmpty(address) || (isEmailValid != null && !isEmailValid(address))) continue;
                if (!result.TryGetValue(fact.LinkId, out var list)) result[fact.LinkId] = list = new List<string>();
                list.Add(address);
            }
            return result;
        }

        public IEnumerable<int> GetFourColorsFFAscendants(PersonID rootPersonId, bool withDescendants = false) =>
            FourColorsGroup((int)rootPersonId, true, true, withDescendants);

        public IEnumerable<int> GetFourColorsFMAscendants(PersonID rootPersonId, bool withDescendants = false) =>
            FourColorsGroup((int)rootPersonId, true, false, withDescendants);

        public IEnumerable<int> GetFourColorsMFAscendants(PersonID rootPersonId, bool withDescendants = false) =>
            FourColorsGroup((int)rootPersonId, false, true, withDescendants);

        public IEnumerable<int> GetFourColorsMMAscendants(PersonID rootPersonId, bool withDescendants = false) =>
            FourColorsGroup((int)rootPersonId, false, false, withDescendants);

        public List<long> GetAllDescendants(PersonID rootPersonId)
        {
            int root = (int)rootPersonId;
            // The walk starts with the root itself, so it is filtered out; ids are widened to
            // long.
            return new Family(this).Descendants(root).Where(id => id != root).Select(id => (long)id).ToList();
        }

        /// <summary>
        /// Unlike GetAllDescendants, these keep the root person as the first element.
        /// </summary>
        public IEnumerable<int> GetAncestorsByRootPersonId(int rootPersonId) => new Family(this).Ancestors(rootPersonId);

        public IEnumerable<int> GetDescendantsByRootPersonId(int rootPersonId) => new Family(this).Descendants(rootPersonId);

        public void IteratePersonID(Action<int> action)
        {
            // The ids are read before the loop starts, so the action runs once per id read at that
            // point.
            foreach (int id in GetAllIDs()) action(id);
        }

        public IDbPerson GetFirstPerson(int fromPersonId)
        {
            // The next person after fromPersonId by id. Past the last id it wraps to the lowest id
            // other than fromPersonId. The result is null only when no other person exists.
            var ids = NextDbLinks.Ids(Database, "SELECT ID FROM [Person] WHERE ID > @p0 ORDER BY ID LIMIT 1", fromPersonId);
            if (ids.Count == 0) ids = NextDbLinks.Ids(Database, "SELECT ID FROM [Person] WHERE ID <> @p0 ORDER BY ID LIMIT 1", fromPersonId);
            return ids.Count == 0 ? null : Get(ids[0]);
        }

        public IDictionary<Guid, int> GetPersonIdsByGuids(params Guid[] guids)
        {
            var result = new Dictionary<Guid, int>();
            foreach (var guid in (guids ?? new Guid[0]).Distinct())
            {
                // The Guid is matched as its hyphenated 'D' text, ignoring case. With repeated
                // Guids the lowest id wins; Guids with no match are absent from the result.
                var ids = NextDbLinks.Ids(Database, "SELECT ID FROM [Person] WHERE Guid = @p0 COLLATE NOCASE ORDER BY ID LIMIT 1", guid.ToString("D"));
                if (ids.Count > 0) result[guid] = ids[0];
            }
            return result;
        }

        public IEnumerable<IDbPerson> GetAllPersonsForSurmaneReport() =>
            SelectOrdered("FamilyName IS NOT NULL AND FamilyName <> ''", "FamilyName, SortName, ID").Cast<IDbPerson>().ToList();

        public IEnumerable<IDbPerson> GetAllPersonsForListOfIndividualsReport() =>
            SelectOrdered(null, "SortName, ID").Cast<IDbPerson>().ToList();

        public IEnumerable<IDbPerson> GetAllPersonsForDataErrorsReport() => GetAll().Cast<IDbPerson>().ToList();

        public IEnumerable<IDbPerson> GetAllPersonsForLdsSummaryReport()
        {
            // The tags are fixed constants quoted into the SQL text; UPPER(Tag) makes the match
            // ignore the case of stored tags.
            string tags = string.Join(",", LdsTags.Select(t => "'" + t + "'"));
            string types = "SELECT ID FROM [FactType] WHERE UPPER(Tag) IN (" + tags + ")";
            // A person is included for an ordinance fact of their own or as either partner of a
            // relationship that has one.
            var ids = NextDbLinks.Ids(Database,
                "SELECT LinkID FROM [Fact] WHERE LinkTableID = @p0 AND FactTypeID IN (" + types + ") " +
                "UNION SELECT r.Person1ID FROM [Fact] f JOIN [Relationship] r ON r.ID = f.LinkID WHERE f.LinkTableID = @p1 AND f.FactTypeID IN (" + types + ") " +
                "UNION SELECT r.Person2ID FROM [Fact] f JOIN [Relationship] r ON r.ID = f.LinkID WHERE f.LinkTableID = @p1 AND f.FactTypeID IN (" + types + ")",
                PersonTable, NextDbRelationshipMetaData.Table.LinkTableID);
            // Sorted by sort name ignoring case in the current culture, with ties broken by id.
            return People(ids).Cast<NextDbPerson>().OrderBy(p => p.SortName, StringComparer.CurrentCultureIgnoreCase).ThenBy(p => p.ID).Cast<IDbPerson>().ToList();
        }

        /// <summary>
        /// These load every person and test each one in memory.
        /// </summary>
        public IEnumerable<int> GetAdultLivingOrHasEmailIDs() => GetAll().Where(IsAdultLivingOrHasEmail).Select(p => p.ID).ToList();

        public IEnumerable<long> GetIsLivingAdultPersonIds() => GetAll().Where(IsLivingAdult).Select(p => (long)p.ID).ToList();

        public Tuple<IEnumerable<int>, IEnumerable<int>> GetAdultLivingOrHasEmailAndIsLivingIDs()
        {
            // Persons are loaded once, and both tests run over that one list.
            var all = GetAll();
            IEnumerable<int> adultsOrEmail = all.Where(IsAdultLivingOrHasEmail).Select(p => p.ID).ToList();
            IEnumerable<int> livingSet = all.Where(IsLivingAdult).Select(p => p.ID).ToList();
            return Tuple.Create(adultsOrEmail, livingSet);
        }

        /// <summary>
        /// Ids are deduplicated, and ids that no longer load are dropped.
        /// </summary>
        public IEnumerable<int> FilterChangedAdultLivingOrHasEmail(IEnumerable<int> personIds) =>
            (personIds ?? Enumerable.Empty<int>()).Distinct().Where(id => Get(id) is NextDbPerson p && IsAdultLivingOrHasEmail(p)).ToList();

        /// <summary>Starts keeping the person columns in step with the fact table.</summary>
        internal void ListenToFacts(DbFactManager facts) => facts.Saved += OnFactSaved;

        /// <summary>
        /// Writes the columns that repeat the person's facts again (name parts, sex, birth, death,
        /// email) and saves the person when one of them changed.
        /// </summary>
        internal void Refresh(int personId)
        {
            var person = Get(personId);
            // Does nothing for a person that no longer exists or is being deleted.
            if (person == null || IsBeingRemoved(personId)) return;
            var facts = Database.DbFactManagerImpl.FactsOf(PersonTable, personId);
            // A preferred fact of the type wins; otherwise the first fact of that type, in the
            // order FactsOf returns.
            NextDbFact Pick(int type) => facts.FirstOrDefault(f => f.FactTypeId == type && f.IsPreferred) ?? facts.FirstOrDefault(f => f.FactTypeId == type);

            NextDbFact nameFact = Pick(CoreFactTypeId.Name), sexFact = Pick(CoreFactTypeId.Sex),
                       birthFact = Pick(CoreFactTypeId.Birth), deathFact = Pick(CoreFactTypeId.Death);
            // With no name fact, null is passed to Decode, and the name columns take whatever
            // parts it yields.
            var name = PersonName.Decode(nameFact?.Text);
            // The reversed name is used for FullNameReversed and Title and, lowercased with the
            // invariant culture, for SortName.
            string reversed = PersonNameFormatInfo.FormatName("R", name);

            var values = new Dictionary<int, object>
            {
                [P.NameFactID] = nameFact?.ID ?? 0,
                [P.SexFactID] = sexFact?.ID ?? 0,
                [P.BirthFactID] = birthFact?.ID ?? 0,
                [P.DeathFactID] = deathFact?.ID ?? 0,
                [P.Sex] = sexFact?.Text,
                [P.GivenName] = name.GivenName,
                [P.FamilyName] = name.FamilyName,
                [P.NameSuffix] = name.NameSuffix,
                [P.FullName] = PersonNameFormatInfo.FormatName(null, name),
                [P.FullNameReversed] = reversed,
                [P.SortName] = reversed.ToLowerInvariant(),
                [P.Title] = reversed,
                [P.BirthDate] = birthFact?.Date,
                [P.BirthYear] = Date.Parse(birthFact?.Date)?.Year ?? 0,
                [P.BirthPlaceID] = birthFact?.PlaceID ?? 0,
                [P.DeathDate] = deathFact?.Date,
                [P.DeathYear] = Date.Parse(deathFact?.Date)?.Year ?? 0,
                [P.DeathPlaceID] = deathFact?.PlaceID ?? 0,
                [P.HasEmail] = facts.Any(f => f.FactTypeId == CoreFactTypeId.Email && !string.IsNullOrWhiteSpace(f.Text)),
            };

            bool changed = false;
            foreach (var value in values)
            {
                // Unchanged columns are not written; the person is saved once after all columns
                // are checked, and not at all when nothing differs.
                if (Equals(person.Data[value.Key], value.Value)) continue;
                person.Data[value.Key] = value.Value;
                changed = true;
            }
            if (changed) person.Save();
        }

        private void OnFactSaved(object sender, DataEventArgs e)
        {
            // Skipped during command execution and on read-only databases, so no person is saved
            // there.
            if (CommandManager.Executing || Database.IsReadOnly) return;
            var persons = new HashSet<int>();
            // Both the old and the new row values are checked, so when a birth fact moves from
            // person 5 to person 8, both 5 and 8 are refreshed.
            foreach (var values in new[] { e.OldValues, e.NewValues })
            {
                // Slot 2 is the owner table, slot 1 the owner id and slot 3 the fact type. A null
                // row, another owner table, a non-int type or a type outside ColumnFactTypes is
                // skipped.
                if (values == null || !Equals(values[2], PersonTable) || !(values[3] is int type) || !ColumnFactTypes.Contains(type)) continue;
                if (values[1] is int owner && owner > 0) persons.Add(owner);
            }
            foreach (int personId in persons) Refresh(personId);
        }

        private bool IsLivingAdult(NextDbPerson person) =>
            person.BirthYear > 0 && DateTime.Now.Year - person.BirthYear >= AdultYears && person.IsLiving(true);

        /// <summary>
        /// HasEmail qualifies on its own, whatever the age or living state.
        /// </summary>
        private bool IsAdultLivingOrHasEmail(NextDbPerson person) => person.HasEmail || IsLivingAdult(person);

        private List<IDbPerson> People(IEnumerable<int> ids) =>
            ids.Where(id => id > 0).Distinct().Select(id => (IDbPerson)Get(id)).Where(p => p != null).ToList();

        /// <summary>The rows of a person list: each person, and with aka a row for each also-known-as name.</summary>
        private List<PersonRow> PersonRows(bool aka)
        {
            var persons = GetAll();
            // The main row of each person uses the person's id and the stored name columns.
            var rows = persons.Select(p => new PersonRow(p.ID, p, new PersonName(p.GivenName, p.FamilyName, p.NameSuffix))).ToList();
            if (aka)
            {
                var byId = persons.ToDictionary(p => p.ID);
                foreach (var fact in Database.DbFactManagerImpl.FactsOfTypes(PersonTable, CoreFactTypeId.AlsoKnownAs))
                    if (byId.TryGetValue(fact.LinkId, out var person))
                        rows.Add(new PersonRow(-fact.ID, person, PersonName.Decode(fact.Text)));
            }
            return rows;
        }

        /// <summary>The year of each listed person (each row with aka: the person's AKA rows repeat it), years 0 left out.</summary>
        private List<int> Years(Func<NextDbPerson, int> year, bool ascending, bool addAka, IList<int> idFilter)
        {
            var filter = idFilter == null ? null : new HashSet<int>(idFilter);
            var persons = GetAll().Where(p => filter == null || filter.Contains(p.ID)).ToList();
            var years = new List<int>();
            var akaCounts = addAka
                ? Database.DbFactManagerImpl.FactsOfTypes(PersonTable, CoreFactTypeId.AlsoKnownAs).GroupBy(f => f.LinkId).ToDictionary(g => g.Key, g => g.Count())
                : new Dictionary<int, int>();
            foreach (var person in persons)
            {
                int y = year(person);
                // A person with an unknown year (0) adds nothing, not even for their AKA facts.
                if (y == 0) continue;
                years.Add(y);
                if (akaCounts.TryGetValue(person.ID, out int count)) years.AddRange(Enumerable.Repeat(y, count));
            }
            years.Sort();
            // Sorted ascending, then reversed when descending order is asked for.
            if (!ascending) years.Reverse();
            return years;
        }

        /// <summary>The family links: a person's father (Person1) and mother (Person2) of preferred parents first, and children.</summary>
        private IEnumerable<int> FourColorsGroup(int rootPersonId, bool fatherSide, bool grandfather, bool withDescendants)
        {
            var family = new Family(this);
            // The line holds the root and the parent too: the four-colour group built from the root is these four lines.
            var group = new HashSet<int> { rootPersonId };
            var parent = family.PreferredParents(rootPersonId);
            int first = fatherSide ? parent.Item1 : parent.Item2;
            // With no parent on that side, the group is just the root; with no grandparent on the
            // asked side, it is the root and that parent.
            if (first <= 0) return group.ToList();
            group.Add(first);
            var grandparents = family.PreferredParents(first);
            // FM on root 1, whose preferred father is 2 and whose grandmother on that side is 4,
            // gives 1, 2, then 4 and all of 4's ancestors.
            int start = grandfather ? grandparents.Item1 : grandparents.Item2;
            if (start <= 0) return group.ToList();
            var ancestors = family.Ancestors(start);
            group.UnionWith(ancestors);
            if (withDescendants)
                foreach (int member in ancestors)
                    group.UnionWith(family.Descendants(member));
            return group.ToList();
        }

        /// <summary>The parent and child links of all persons, read once for a query.</summary>
        private sealed class Family
        {
            /// <summary>
            /// Maps a child id to each parent pair it has, as (Person1ID, Person2ID, preferred), in
            /// ChildRelationship id order.
            /// </summary>
            private readonly Dictionary<int, List<Tuple<int, int, bool>>> _parents = new Dictionary<int, List<Tuple<int, int, bool>>>();
            /// <summary>
            /// Maps a parent id to that parent's distinct child ids.
            /// </summary>
            private readonly Dictionary<int, List<int>> _children = new Dictionary<int, List<int>>();

            public Family(DbPersonManager manager)
            {
                using (var cmd = manager.Database.CreateCommand(
                           "SELECT c.PersonID, r.Person1ID, r.Person2ID, c.Preferred FROM [ChildRelationship] c JOIN [Relationship] r ON r.ID = c.RelationshipID ORDER BY c.ID"))
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int child = Convert.ToInt32(reader.GetValue(0)), father = Convert.ToInt32(reader.GetValue(1)), mother = Convert.ToInt32(reader.GetValue(2));
                        // A NULL Preferred counts as not preferred; any non-zero value counts as
                        // preferred.
                        bool preferred = !reader.IsDBNull(3) && Convert.ToInt64(reader.GetValue(3)) != 0;
                        if (!_parents.TryGetValue(child, out var parents)) _parents[child] = parents = new List<Tuple<int, int, bool>>();
                        parents.Add(Tuple.Create(father, mother, preferred));
                        // A parent id of 0 (an absent partner) is not indexed as a parent.
                        foreach (int parent in new[] { father, mother }.Where(p => p > 0))
                        {
                            if (!_children.TryGetValue(parent, out var children)) _children[parent] = children = new List<int>();
                            // A child reached through two relationships that share a parent is
                            // listed once.
                            if (!children.Contains(child)) children.Add(child);
                        }
                    }
                }
            }

            /// <summary>The father and mother of the preferred parents (else of the first parents); 0 for none.</summary>
            public Tuple<int, int> PreferredParents(int personId)
            {
                if (!_parents.TryGetValue(personId, out var parents) || parents.Count == 0) return Tuple.Create(0, 0);
                // The first pair marked preferred wins; otherwise the earliest pair read.
                var chosen = parents.FirstOrDefault(p => p.Item3) ?? parents[0];
                return Tuple.Create(chosen.Item1, chosen.Item2);
            }

            /// <summary>The person and all the person's ancestors, nearest first.</summary>
            public List<int> Ancestors(int personId) => Walk(personId, id => _parents.TryGetValue(id, out var p) ? p.SelectMany(t => new[] { t.Item1, t.Item2 }) : Enumerable.Empty<int>());

            /// <summary>The person and all the person's descendants, nearest first.</summary>
            public List<int> Descendants(int personId) => Walk(personId, id => _children.TryGetValue(id, out var c) ? c : Enumerable.Empty<int>());

            /// <summary>
            /// Breadth-first walk that returns start first, then each id in the order it is first
            /// reached. The seen set stops loops and repeats, and ids of 0 or less are skipped:
            /// child 3 with parents 1 and 2 gives 3, 1, 2 for Ancestors(3).
            /// </summary>
            private static List<int> Walk(int start, Func<int, IEnumerable<int>> next)
            {
                var seen = new HashSet<int> { start };
                var order = new List<int> { start };
                var queue = new Queue<int>();
                queue.Enqueue(start);
                while (queue.Count > 0)
                {
                    foreach (int id in next(queue.Dequeue()))
                    {
                        if (id <= 0 || !seen.Add(id)) continue;
                        order.Add(id);
                        queue.Enqueue(id);
                    }
                }
                return order;
            }
        }
    }
}
