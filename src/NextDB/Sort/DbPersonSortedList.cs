/*
 * Two live person lists over DbSortedList, filled from the loadRows delegate. Each load replaces a
 * key-to-row dictionary that the id and item lookups, the name searches and the AKA mappings read.
 * A save in the person, fact or relationship manager marks the base list dirty, so the next read
 * calls LoadKeys again. Index searches step through the visible keys (those that pass the filter)
 * with SortedListSearch. Id searches scan every visible row and add the also-known-as names taken
 * from the fact manager. The AKA list uses negative keys for its extra rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Sort
{
    /// <summary>
    /// A live sorted list of persons. The rows come sorted from the person manager; a save of a
    /// person, fact or relationship row sorts them again on the next read.
    /// </summary>
    internal class DbPersonSortedList : DbSortedList<IDbPerson>, IDbUpdatablePersonSortedList
    {
        /// <summary>
        /// Called under the base list's lock each time the list is dirty and read.
        /// </summary>
        private readonly Func<List<PersonRow>> _loadRows;
        private Dictionary<int, PersonRow> _rows = new Dictionary<int, PersonRow>();

        internal DbPersonSortedList(DbPersonManager manager, Func<List<PersonRow>> loadRows)
            : base(manager, manager.Database.DbFactManagerImpl, manager.Database.DbRelationshipManagerImpl)
        {
            _loadRows = loadRows;
        }

        protected override IList<int> LoadKeys()
        {
            var rows = _loadRows();
            // The dictionary is replaced only after the rows load; a duplicate key among the rows
            // throws here and leaves the old dictionary in place.
            _rows = rows.ToDictionary(r => r.Key);
            return rows.Select(r => r.Key).ToList();
        }

        protected PersonRow RowOfKey(int key) => _rows.TryGetValue(key, out var row) ? row : null;

        /// <summary>
        /// A key with no loaded row is taken as the id itself.
        /// </summary>
        protected override int IdOfKey(int key) => RowOfKey(key)?.Person.ID ?? key;

        /// <summary>
        /// Falls back to asking the manager for the object with IdOfKey(key).
        /// </summary>
        protected override IDbPerson ItemOfKey(int key) => RowOfKey(key)?.Person ?? base.ItemOfKey(key);

        public Task<List<long>> FindAllPersonIdsWhereNamesContains(string namePart)
        {
            var rows = VisibleRows();
            var names = NamesOf(rows);
            string part = namePart ?? string.Empty;
            // Distinct is needed because several rows (a person and its AKA rows) share one person
            // id; names[id] always exists since NamesOf adds an entry for every row passed in.
            var ids = rows.Select(r => r.Person.ID).Distinct()
                          .Where(id => names[id].Any(n => Contains(PersonNameFormatInfo.FormatName(null, n), part)))
                          .Select(id => (long)id).ToList();
            return Task.FromResult(ids);
        }

        public Task<List<long>> FindAllPersonIdsWhereNamesContains(string givenNamePart, string familyNamePart)
        {
            var rows = VisibleRows();
            var names = NamesOf(rows);
            // Both parts must match within the same name, and a null part matches any name because
            // it becomes an empty string.
            var ids = rows.Select(r => r.Person.ID).Distinct()
                          .Where(id => names[id].Any(n => Contains(n.GivenName, givenNamePart ?? string.Empty) && Contains(n.FamilyName, familyNamePart ?? string.Empty)))
                          .Select(id => (long)id).ToList();
            return Task.FromResult(ids);
        }

        public int FindFirstIndexAmongName(string predicateString, bool isUseReversName) =>
            FindName(predicateString, -1, 1, isUseReversName);

        public int FindNextIndexAmongName(string predicateString, int index, bool isUseReversName) =>
            FindName(predicateString, index, 1, isUseReversName);

        public int FindPrevIndexAmongName(string predicateString, int index, bool isUseReversName) =>
            FindName(predicateString, index, -1, isUseReversName);

        public int FindFirstIndexAmongFullNameRegexp(string regexp, bool isUseReversName) =>
            FindRegex(regexp, -1, 1, isUseReversName);

        public int FindNextIndexAmongFullNameRegexp(string regexp, int index, bool isUseReversName) =>
            FindRegex(regexp, index, 1, isUseReversName);

        public int FindPrevIndexAmongFullNameRegexp(string regexp, int index, bool isUseReversName) =>
            FindRegex(regexp, index, -1, isUseReversName);

        private int FindName(string predicateString, int from, int step, bool reversed)
        {
            // A doubled quote is turned back into one, so "O''Brien" searches for "O'Brien".
            string prefix = (predicateString ?? string.Empty).Replace("''", "'");
            return Find(from, step, reversed, name => name.StartsWith(prefix, StringComparison.CurrentCultureIgnoreCase));
        }

        private int FindRegex(string regexp, int from, int step, bool reversed)
        {
            // The pattern is compiled on each call, and an invalid pattern throws
            // ArgumentException.
            var regex = new Regex(regexp ?? string.Empty, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            return Find(from, step, reversed, name => regex.IsMatch(name));
        }

        /// <summary>The first index after (step 1) or before (step -1) from whose shown name matches, or -1.</summary>
        private int Find(int from, int step, bool reversed, Func<string, bool> match)
        {
            var keys = VisibleKeys();
            // SortedListSearch.Find starts one step past from: from -1 with step 1 starts at 0,
            // and from 5 with step -1 starts at 4. Keys with no loaded row never match.
            return SortedListSearch.Find(keys.Count, from, step, i =>
                RowOfKey(keys[i]) is PersonRow row && match(reversed ? row.FullNameReversed : row.FullName));
        }

        private List<PersonRow> VisibleRows() => VisibleKeys().Select(RowOfKey).Where(r => r != null).ToList();

        /// <summary>Every name of each listed person: the name and the also-known-as names.</summary>
        private Dictionary<int, List<PersonName>> NamesOf(List<PersonRow> rows)
        {
            var names = new Dictionary<int, List<PersonName>>();
            foreach (var row in rows)
            {
                // A person listed in several rows gets its own name added once per row; Any in the
                // callers is unaffected.
                if (!names.TryGetValue(row.Person.ID, out var list)) names[row.Person.ID] = list = new List<PersonName>();
                list.Add(new PersonName(row.Person.GivenName, row.Person.FamilyName, row.Person.NameSuffix));
            }
            var facts = ((DbPersonManager)Manager).Database.DbFactManagerImpl;
            // AKA facts of persons that are not listed find no entry and are skipped.
            foreach (var aka in facts.FactsOfTypes(Objects.NextDbPersonMetaData.Table.LinkTableID, CoreFactTypeId.AlsoKnownAs))
                if (names.TryGetValue(aka.LinkId, out var list)) list.Add(PersonName.Decode(aka.Text));
            return names;
        }

        private static bool Contains(string text, string part) =>
            (text ?? string.Empty).IndexOf(part, StringComparison.CurrentCultureIgnoreCase) >= 0;
    }

    /// <summary>
    /// A live sorted list of persons with a row for each also-known-as name too: the key of such a
    /// row is the AKA fact's id negated, its object id the person's id negated.
    /// </summary>
    internal class DbPersonWithAKASortedList : DbPersonSortedList, IPersonWithAKAEntitiesSortedList
    {
        internal DbPersonWithAKASortedList(DbPersonManager manager, Func<List<PersonRow>> loadRows)
            : base(manager, loadRows)
        {
        }

        /// <summary>
        /// An AKA row's key is negative, so it maps to its person's id negated. For example, key
        /// -17 (AKA fact 17 of person 5) gives -5, or 0 when the row is missing.
        /// </summary>
        protected override int IdOfKey(int key) => key < 0 ? -(RowOfKey(key)?.Person.ID ?? 0) : key;

        /// <summary>
        /// A negative id stands for a person's AKA view: of that person's visible AKA rows, the key
        /// at the lowest position is chosen. For example, rows at positions 8 and 3 for person 5
        /// make id -5 resolve to the key at 3.
        /// </summary>
        protected override int? KeyOfId(int id)
        {
            if (id >= 0) return id;
            int best = -1, bestKey = 0;
            foreach (int key in VisibleKeys().Where(k => k < 0 && RowOfKey(k)?.Person.ID == -id))
            {
                int position = PositionOfKey(key);
                if (position >= 0 && (best < 0 || position < best))
                {
                    best = position;
                    bestKey = key;
                }
            }
            return best < 0 ? (int?)null : bestKey;
        }

        /// <summary>
        /// An index outside the visible keys throws.
        /// </summary>
        public bool IsAKARecord(int index) => VisibleKeys()[index] < 0;

        /// <summary>
        /// The fact id is not used; the whole list is marked dirty and reloads on the next read.
        /// </summary>
        public void UpdateAKARecord(int akaRecordID) => Invalidate();

        public int GetIndexByPersonId(int objectId, bool considerAka)
        {
            // Either sign of the id finds the person's own row first; the negated id then goes
            // through KeyOfId to the first AKA row.
            int index = IndexOf(Math.Abs(objectId));
            if (index < 0 && considerAka) index = IndexOf(-Math.Abs(objectId));
            return index;
        }
    }
}
