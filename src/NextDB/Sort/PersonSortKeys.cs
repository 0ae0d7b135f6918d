/*
 * Sorts the rows of a person list, where each row pairs a person with one of the person's names.
 * Sort turns each sort parameter into a comparison through Comparison and flips it with Directed
 * when descending. It then runs these comparisons in order for each pair of rows, and falls back
 * to person ID and then to the row Key. Text, DateOrder and Nullable place empty names, missing
 * dates and unknown ages last. Two orders keep a per-row value cache that lives only for one Sort
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;
using FTM.Data.NextDB.Objects;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Sort
{
    /// <summary>
    /// One row of a person list: the person, and the name the row shows (the person's name, or one
    /// of the person's also-known-as names).
    /// </summary>
    internal sealed class PersonRow
    {
        public PersonRow(int key, NextDbPerson person, PersonName name)
        {
            Key = key;
            Person = person;
            Name = name;
        }

        public int Key { get; }

        public NextDbPerson Person { get; }

        public PersonName Name { get; }

        public string FullName => PersonNameFormatInfo.FormatName(null, Name);

        public string FullNameReversed => PersonNameFormatInfo.FormatName("R", Name);
    }

    /// <summary>Sorts person rows by a chain of sort orders, each ascending or descending; ties go by person id, a person's own row first.</summary>
    internal static class PersonSortKeys
    {
        private static readonly DateComparer Dates = new DateComparer();

        internal static List<PersonRow> Sort<T>(IEnumerable<PersonRow> rows, IEnumerable<Tuple<PersonSortOrder, bool, T>> sortParams)
        {
            // A null sortParams gives no comparisons, so rows sort by ID and Key alone; null
            // tuples are skipped. Item2 true means ascending, and Item3 is the order's parameter.
            var comparisons = (sortParams ?? Enumerable.Empty<Tuple<PersonSortOrder, bool, T>>())
                .Where(p => p != null)
                .Select(p => Directed(Comparison(p.Item1, p.Item3), p.Item2))
                .ToList();
            var list = rows.ToList();
            // List.Sort is not stable, so the final ID and Key tie-break is what makes equal rows
            // come out in a fixed order.
            list.Sort((x, y) =>
            {
                foreach (var comparison in comparisons)
                {
                    int result = comparison(x, y);
                    if (result != 0) return result;
                }
                int byId = x.Person.ID.CompareTo(y.Person.ID);
                // Rows of the same person go by Key, highest first: for person 7 with Keys 3 and
                // 5, the row with Key 5 comes first.
                return byId != 0 ? byId : y.Key.CompareTo(x.Key);
            });
            return list;
        }

        /// <summary>
        /// Swapping the arguments also swaps where empty values go. In descending order, empty
        /// names, missing dates and unknown ages come first.
        /// </summary>
        private static Comparison<PersonRow> Directed(Comparison<PersonRow> comparison, bool ascending) =>
            ascending ? comparison : (x, y) => comparison(y, x);

        private static Comparison<PersonRow> Comparison(PersonSortOrder order, object parameter)
        {
            switch (order)
            {
                case PersonSortOrder.FamilyName:
                    // Chain takes the given-name comparison as a Func, so it runs only on a
                    // family-name tie: "Lee, Ann" sorts before "Lee, Tom".
                    return (x, y) => Chain(Text(x.Name.FamilyName, y.Name.FamilyName), () => Text(x.Name.GivenName, y.Name.GivenName));
                case PersonSortOrder.GivenName:
                    return (x, y) => Chain(Text(x.Name.GivenName, y.Name.GivenName), () => Text(x.Name.FamilyName, y.Name.FamilyName));
                case PersonSortOrder.FullName:
                    return (x, y) => Text(x.FullName, y.FullName);
                case PersonSortOrder.FullNameReversed:
                    return (x, y) => Text(x.FullNameReversed, y.FullNameReversed);
                case PersonSortOrder.LDSName:
                    // Same as FamilyName, with the name suffix as a third key when family and
                    // given names both tie.
                    return (x, y) => Chain(Chain(Text(x.Name.FamilyName, y.Name.FamilyName), () => Text(x.Name.GivenName, y.Name.GivenName)),
                                           () => Text(x.Name.NameSuffix, y.Name.NameSuffix));
                case PersonSortOrder.PersonNameFormatterFunction:
                case PersonSortOrder.PersonNameFormatterFunctionReversed:
                    var format = Formatter(parameter, order == PersonSortOrder.PersonNameFormatterFunctionReversed);
                    // The cache is keyed by the PersonRow reference and is built once per
                    // Comparison call, so each row is formatted once per sort. A null result is
                    // stored as empty and so sorts last.
                    var cache = new Dictionary<PersonRow, string>();
                    Func<PersonRow, string> formatted = r => cache.TryGetValue(r, out var s) ? s : cache[r] = format(r) ?? string.Empty;
                    return (x, y) => Text(formatted(x), formatted(y));
                case PersonSortOrder.BirthDate:
                    return (x, y) => DateOrder(x.Person.BirthDate, y.Person.BirthDate);
                case PersonSortOrder.DeathDate:
                    return (x, y) => DateOrder(x.Person.DeathDate, y.Person.DeathDate);
                case PersonSortOrder.MarriageDate:
                    // Keyed by person ID, so several name rows of one person read MarriageDate
                    // only once per sort.
                    var marriages = new Dictionary<int, string>();
                    Func<PersonRow, string> marriage = r => marriages.TryGetValue(r.Person.ID, out var d) ? d : marriages[r.Person.ID] = r.Person.MarriageDate;
                    return (x, y) => DateOrder(marriage(x), marriage(y));
                case PersonSortOrder.Age:
                    // Nullable(null, 30) returns 1, so a person with an unknown age comes after
                    // one aged 30 days.
                    return (x, y) => Nullable(AgeInDays(x.Person), AgeInDays(y.Person));
                case PersonSortOrder.Predicate:
                    // A Comparison is used as it is. With a Predicate, matching persons map to 0
                    // and others to 1, so matches come first. Any other parameter makes all rows
                    // equal, which leaves the decision to the next order.
                    if (parameter is Comparison<IDbPerson> comparison)
                        return (x, y) => comparison(x.Person, y.Person);
                    if (parameter is Predicate<IDbPerson> predicate)
                        return (x, y) => (predicate(x.Person) ? 0 : 1).CompareTo(predicate(y.Person) ? 0 : 1);
                    return (x, y) => 0;
                default:
                    // An unknown order throws while the comparisons are built in Sort, before any
                    // row is compared.
                    throw new ArgumentOutOfRangeException(nameof(order), order, null);
            }
        }

        /// <summary>
        /// A Func gets the person and ignores the reversed flag. Any FormatInfo other than
        /// PersonFormatInfo formats the row's name. Everything else uses PersonNameFormatInfo; the
        /// "R" format is used only when reversed.
        /// </summary>
        private static Func<PersonRow, string> Formatter(object parameter, bool reversed)
        {
            if (parameter is Func<IDbPerson, string> function)
                return r => function(r.Person);
            string format = reversed ? "R" : null;
            if (parameter is FormatInfo formatInfo && !(formatInfo is PersonFormatInfo))
                return r => formatInfo.Format(format, r.Name, null);
            return r => PersonNameFormatInfo.FormatName(format, r.Name);
        }

        private static int Chain(int first, Func<int> next) => first != 0 ? first : next();

        /// <summary>Names compare without case; empty names sort last.</summary>
        private static int Text(string x, string y)
        {
            // Null and "" count as equal. Text("", "Ann") returns 1, so the empty name goes after.
            bool xe = string.IsNullOrEmpty(x), ye = string.IsNullOrEmpty(y);
            if (xe || ye) return xe == ye ? 0 : xe ? 1 : -1;
            return string.Compare(x, y, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>Dates in time order; persons without the date sort last.</summary>
        private static int DateOrder(string x, string y)
        {
            IDate dx = DateExtensions.DecodeDate(x), dy = DateExtensions.DecodeDate(y);
            // A date that does not decode counts as missing and goes after any decoded date.
            if (dx == null || dy == null) return dx == null ? (dy == null ? 0 : 1) : -1;
            return Dates.Compare(dx, dy);
        }

        private static int Nullable(int? x, int? y)
        {
            if (!x.HasValue || !y.HasValue) return x.HasValue ? -1 : y.HasValue ? 1 : 0;
            return x.Value.CompareTo(y.Value);
        }

        private static int? AgeInDays(NextDbPerson person)
        {
            // Ages count only from a birth date that parses to an SDNDate, since only that carries
            // a day number.
            if (!(Date.Parse(person.BirthDate) is SDNDate birth)) return null;
            var end = Date.Parse(person.DeathDate) as SDNDate;
            if (end == null)
            {
                // With no usable death date, a person not living has no age, while a living one is
                // measured up to today.
                if (!person.IsLiving(true)) return null;
                var today = DateTime.Today;
                end = new SDNDate(today.Day, today.Month, today.Year);
            }
            // Day-number difference, e.g. birth SDN 2400000 and end SDN 2410000 give 10000 days.
            return end.SDN - birth.SDN;
        }
    }
}
