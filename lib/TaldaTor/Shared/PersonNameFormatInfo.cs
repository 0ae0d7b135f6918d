/*
 * Turns the given, family and suffix parts of any IPersonName into text; only PersonName arguments
 * get a cache key, built from the format and the stored form, and FormatName is also called
 * directly by other formatters.
 */
using System;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>
    /// Formats person names: null/"G" "John William Smith Jr."; "R" "Smith, John William Jr.".
    /// </summary>
    public class PersonNameFormatInfo : FormatInfo
    {
        public static PersonNameFormatInfo Default { get; } = GetDefault<IPersonName, PersonNameFormatInfo>();

        protected override string GetCacheKey(string format, object arg)
        {
            return arg is PersonName n ? (format ?? string.Empty) + "\u0001" + n.Text : null;
        }

        protected override string InnerFormat(string format, object arg, IFormatProvider formatProvider)
        {
            return arg is IPersonName name ? FormatName(format, name) : base.InnerFormat(format, arg, formatProvider);
        }

        /// <summary>The name formatted as described on the class.</summary>
        public static string FormatName(string format, IPersonName name)
        {
            string g = name.GivenName ?? string.Empty, f = name.FamilyName ?? string.Empty, s = name.NameSuffix ?? string.Empty;
            switch (format)
            {
                case "R":
                    var rest = Join(g, s);
                    // With no family name "R" gives given names and suffix only; with only a
                    // family name, e.g. ("", "Smith", ""), it gives "Smith" with no trailing
                    // comma.
                    return f.Length == 0 ? rest : rest.Length == 0 ? f : f + ", " + rest;
                default:
                    return Join(Join(g, f), s);
            }
        }

        static string Join(string a, string b)
        {
            // Puts one space between the sides only when both are non-empty, so empty parts leave
            // no stray spaces.
            return a.Length == 0 ? b : b.Length == 0 ? a : a + " " + b;
        }
    }
}
