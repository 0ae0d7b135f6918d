using System.Text.RegularExpressions;
using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    /// <summary>Small conversions shared by the data classes.</summary>
    public static class Utils
    {
        private static readonly Regex MailRegex = new Regex(@"^[^@\s<>(),;:""\[\]]+@[^@\s<>(),;:""\[\]]+\.[^@\s<>(),;:""\[\].]{2,}$", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// A stored sex text to Sex: the enum's number ("1" male, "2" female, as a SEX fact stores it), a
        /// letter or word ("M"/"Male", "F"/"Female", any case); null and anything else give Unknown.
        /// </summary>
        public static Sex TranslateSex(string value) => SexFormatInfo.Parse(value);

        /// <summary>True for a plain e-mail address such as "ann@example.org".</summary>
        public static bool IsValidMail(string text) => !string.IsNullOrWhiteSpace(text) && MailRegex.IsMatch(text.Trim());

        /// <summary>The other partner of the relationship (null when the person has none or is not in it).</summary>
        public static IPerson GetSpouse(IPerson person, IRelationship relationship)
        {
            if (person == null || relationship == null)
                return null;
            if (IsSame(relationship.Primary, person))
                return relationship.Secondary;
            if (IsSame(relationship.Secondary, person))
                return relationship.Primary;
            return null;
        }

        private static bool IsSame(IPerson a, IPerson b) => a != null && (ReferenceEquals(a, b) || a.ID == b.ID);
    }
}
