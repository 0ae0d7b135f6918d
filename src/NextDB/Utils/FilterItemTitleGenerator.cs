/*
 * Turns one item of a saved dynamic filter into a list of words. Each public Generate method first
 * reads the item through ToJObject, which accepts a JObject, a JSON string, any other object or
 * null. It then picks the item's fields and asks the caller's factories for person titles or fact
 * type names. FieldWord, ConditionWords and SubjectOf supply the descriptive words. Parts drops
 * null and empty words and maps the rest through resultFactory. Fields that are absent fall back
 * to 0, -1 or null rather than failing the lookup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace FTM.Data.NextDB.Utils
{
    /// <summary>
    /// Describes one item of a saved dynamic filter in words, from the item's JSON (see <see cref="FilterType"/>
    /// for its fields). The words come back as parts, each passed through resultFactory; the caller joins
    /// them with spaces, e.g. "Include", "people whose", "Birth", "place", "contains", "\"London\"".
    /// </summary>
    public static class FilterItemTitleGenerator
    {
        public static IEnumerable<string> GenerateInclude(Func<int, string> titleFactory, object filter, bool include, Func<string, string> resultFactory)
        {
            // A missing PersonId becomes 0, which titleFactory receives as it is.
            var f = ToJObject(filter);
            return Parts(resultFactory, IncludeWord(include), titleFactory(f.Value<int?>("PersonId") ?? 0));
        }

        public static IEnumerable<string> GenerateIncludeAll(bool include, Func<string, string> resultFactory)
            => Parts(resultFactory, IncludeWord(include), "all people");

        public static IEnumerable<string> GenerateAncestors(Func<int, string> titleFactory, object filter, Func<string, string> resultFactory)
            => GenerateLine("Ancestors of", titleFactory, filter, resultFactory);

        public static IEnumerable<string> GenerateDescendants(Func<int, string> titleFactory, object filter, Func<string, string> resultFactory)
            => GenerateLine("Descendants of", titleFactory, filter, resultFactory);

        public static IEnumerable<string> GenerateAllFilter(Func<int, string> factTypeNameFactory, object filter, bool include, Func<string, string> resultFactory)
        {
            var f = ToJObject(filter);
            // A FactTypeId of 0, negative or missing gives "any fact". With FactTypeId 3, Field
            // "Place", Condition "contains" and Value "London", the words are "Include", "people
            // whose", name of 3, "place", "contains", "\"London\"".
            var factTypeId = f.Value<int?>("FactTypeId") ?? 0;
            var subject = factTypeId > 0 ? factTypeNameFactory(factTypeId) : "any fact";
            return Parts(resultFactory, new[] { IncludeWord(include), "people whose", subject, FieldWord(f) }.Concat(ConditionWords(f)).ToArray());
        }

        public static IEnumerable<string> GenerateVitalFilter(Func<int, string> factTypeNameFactory, object filter, bool include, Func<string, string> resultFactory)
        {
            var f = ToJObject(filter);
            var factTypeId = f.Value<int?>("FactTypeId") ?? 0;
            // Same words as GenerateAllFilter, but the subject falls back to "vital fact".
            var subject = factTypeId > 0 ? factTypeNameFactory(factTypeId) : "vital fact";
            return Parts(resultFactory, new[] { IncludeWord(include), "people whose", subject, FieldWord(f) }.Concat(ConditionWords(f)).ToArray());
        }

        /// <summary>The filters on one kind of fact (location, religion, DNA type, ...).</summary>
        public static IEnumerable<string> GenerateOtherFilter(object filter, bool include, Func<string, string> resultFactory)
        {
            var f = ToJObject(filter);
            // A missing Type becomes -1, which matches no case in SubjectOf and so reads "fact".
            // Include, Ancestors and the other person types also read "fact" here.
            var type = (FilterType)(f.Value<int?>("Type") ?? -1);
            return Parts(resultFactory, new[] { IncludeWord(include), "people whose", SubjectOf(type) }.Concat(ConditionWords(f)).ToArray());
        }

        private static IEnumerable<string> GenerateLine(string head, Func<int, string> titleFactory, object filter, Func<string, string> resultFactory)
        {
            var f = ToJObject(filter);
            // Generations of 0 or less, or missing, give no depth word, because Parts drops the
            // null. A value of 3 gives "(3 generations)" and 1 gives the singular form.
            var generations = f.Value<int?>("Generations") ?? 0;
            string depth = generations <= 0 ? null
                : generations == 1 ? "(1 generation)"
                : string.Format(CultureInfo.InvariantCulture, "({0} generations)", generations);
            // depth is passed last, so it always follows the person's title.
            return Parts(resultFactory, head, titleFactory(f.Value<int?>("PersonId") ?? 0), depth);
        }

        private static string IncludeWord(bool include) => include ? "Include" : "Exclude";

        /// <summary>Which part of the fact is tested: "date", "place" or "description" (none when not given).</summary>
        private static string FieldWord(JObject f) => f.Value<string>("Field")?.Trim().ToLowerInvariant();

        /// <summary>The test in words with its quoted value(s), e.g. "is between", "\"1850\"", "and", "\"1900\"".</summary>
        private static IEnumerable<string> ConditionWords(JObject f)
        {
            var value = Quote(f.Value<string>("Value"));
            var value2 = Quote(f.Value<string>("Value2"));
            // The condition is trimmed and lowercased first, so " Between " matches "between".
            switch ((f.Value<string>("Condition") ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "exists": return new[] { "exists" };
                case "notexists": return new[] { "does not exist" };
                case "isempty": return new[] { "is empty" };
                case "notempty": return new[] { "is not empty" };
                case "equals": return new[] { "is", value };
                case "notequals": return new[] { "is not", value };
                case "contains": return new[] { "contains", value };
                case "notcontains": return new[] { "does not contain", value };
                case "startswith": return new[] { "starts with", value };
                case "before": return new[] { "is before", value };
                case "after": return new[] { "is after", value };
                case "between": return new[] { "is between", value, "and", value2 };
                // An unknown or missing condition reads "is" plus the value. With no value, both
                // words are null and Parts drops them.
                default: return new[] { value == null ? null : "is", value };
            }
        }

        private static string SubjectOf(FilterType type)
        {
            // Only the fact-kind types have a subject of their own.
            switch (type)
            {
                case FilterType.RootBranchFilter: return "root branch";
                case FilterType.YDnaTypeFilter: return "Y-DNA type";
                case FilterType.MtDnaTypeFilter: return "mtDNA type";
                case FilterType.LocationFilter: return "location";
                case FilterType.ReligionFilter: return "religion";
                case FilterType.OccupationFilter: return "occupation";
                case FilterType.EducationFilter: return "education";
                case FilterType.LanguageFilter: return "language";
                case FilterType.NationalityFilter: return "nationality";
                case FilterType.ImmigrationFilter: return "immigration";
                case FilterType.MilitaryFilter: return "military service";
                case FilterType.PropertyFilter: return "property";
                case FilterType.CauseOfDeathFilter: return "cause of death";
                case FilterType.CustomTypeFilter: return "custom fact";
                case FilterType.UserDateFilter: return "date";
                case FilterType.ChapterFilter: return "chapter";
                default: return "fact";
            }
        }

        /// <summary>
        /// A null value stays null so it is dropped. An empty value becomes "\"\"", which is kept.
        /// </summary>
        private static string Quote(string value) => value == null ? null : "\"" + value + "\"";

        /// <summary>Each non-empty part through resultFactory (a null factory keeps the text).</summary>
        private static IEnumerable<string> Parts(Func<string, string> resultFactory, params string[] parts)
            => parts.Where(p => !string.IsNullOrEmpty(p)).Select(p => resultFactory == null ? p : resultFactory(p)).ToList();

        /// <summary>
        /// A JObject passed in is used as it is. Null becomes an empty object, so every field reads
        /// as missing. A string is parsed as JSON, and any other object is serialized by Newtonsoft
        /// into its properties.
        /// </summary>
        private static JObject ToJObject(object filter)
        {
            switch (filter)
            {
                case JObject o: return o;
                case null: return new JObject();
                case string json: return JObject.Parse(json);
                default: return JObject.FromObject(filter);
            }
        }
    }
}
