using System;
using System.Globalization;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>
    /// Formats persons: null/"G" "John Smith Jr."; "R" "Smith, John Jr."; other name formats as
    /// PersonNameFormatInfo. Options add the married name and the years of life.
    /// </summary>
    public class PersonFormatInfo : FormatInfo
    {
        [Flags]
        public enum FormatOptions
        {
            None = 0,
            /// <summary>Show the preferred also-known-as name (needs the person's facts; see PersonAKAFormatInfo).</summary>
            IncludePreferredAKA = 1,
            IncludeTitle = 2,
            /// <summary>A wife is shown with her husband's family name (depends on other persons).</summary>
            UseMarriedName = 4,
            /// <summary>Adds " (1850–1900)" from the birth and death years.</summary>
            YearRangeIncludeLifetime = 8,
        }

        public static PersonFormatInfo Default { get; } = GetDefault<IPerson, PersonFormatInfo>();

        public FormatOptions Options { get; set; }

        protected override string GetCacheKey(string format, object arg)
        {
            return arg is IPerson p ? (format ?? string.Empty) + "\u0001" + ((int)p.ID).ToString(CultureInfo.InvariantCulture) : null;
        }

        protected override string InnerFormat(string format, object arg, IFormatProvider formatProvider)
        {
            if (!(arg is IPerson person))
                return base.InnerFormat(format, arg, formatProvider);
            return FormatPerson(format, person, person.Name);
        }

        /// <summary>The person shown under the given name (another name of theirs, e.g. an AKA).</summary>
        internal string FormatPerson(string format, IPerson person, IPersonName name)
        {
            name = name ?? new PersonName(string.Empty);
            if (Options.HasFlag(FormatOptions.UseMarriedName) && person.Sex == Sex.Female)
            {
                var husband = person.GetPreferredRelationship()?.Primary;
                var family = husband != null && husband.Sex == Sex.Male ? husband.Name?.FamilyName : null;
                if (!string.IsNullOrEmpty(family))
                    name = new PersonName(name.GivenName, family, name.NameSuffix);
            }
            var text = PersonNameFormatInfo.FormatName(format, name);
            if (Options.HasFlag(FormatOptions.YearRangeIncludeLifetime))
            {
                int? born = person.Birth?.Date?.Year, died = person.Death?.Date?.Year;
                if (born != null || died != null)
                    text += " (" + born?.ToString(CultureInfo.InvariantCulture) + "\u2013" + died?.ToString(CultureInfo.InvariantCulture) + ")";
            }
            return text;
        }
    }
}
