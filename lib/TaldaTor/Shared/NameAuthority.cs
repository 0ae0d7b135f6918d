using System;
using System.Linq;

namespace TaldaTor.Shared
{
    /// <summary>
    /// Reads names as people type or store them: the stored form "John /Smith/ Jr.",
    /// "Smith, John" (family name first), or plain "John Smith Jr." (last word the family name,
    /// a trailing generational or honorific suffix kept as the suffix).
    /// </summary>
    public class NameAuthority
    {
        static readonly string[] Suffixes =
            { "jr", "sr", "ii", "iii", "iv", "v", "vi", "esq", "md", "phd", "dds", "jun", "sen" };

        /// <exception cref="NameParseException">Unbalanced family-name marks or a comma form without a family name.</exception>
        public PersonName ParseName(string name)
        {
            var s = (name ?? string.Empty).Trim();
            if (s.Length == 0)
                return new PersonName(string.Empty);

            if (s.IndexOf('/') >= 0)
            {
                if (s.Count(c => c == '/') != 2)
                    throw new NameParseException("Unbalanced family name marks in \"" + s + "\".");
                return PersonName.Decode(s);
            }

            int comma = s.IndexOf(',');
            if (comma >= 0)
            {
                var family = s.Substring(0, comma).Trim();
                var rest = s.Substring(comma + 1).Trim();
                if (family.Length == 0)
                    throw new NameParseException("No family name before the comma in \"" + s + "\".");
                // "John Smith, Jr." is a plain name with a suffix after the comma
                if (IsSuffix(rest) && family.IndexOf(' ') > 0)
                    return Plain(family, rest);
                SplitSuffix(rest, out var given, out var suffix);
                return new PersonName(given, family, suffix);
            }

            SplitSuffix(s, out var words, out var suf);
            return Plain(words, suf);
        }

        static PersonName Plain(string words, string suffix)
        {
            int last = words.LastIndexOf(' ');
            return last < 0
                ? new PersonName(words, string.Empty, suffix)
                : new PersonName(words.Substring(0, last), words.Substring(last + 1), suffix);
        }

        static void SplitSuffix(string s, out string rest, out string suffix)
        {
            int last = s.LastIndexOf(' ');
            if (last > 0 && IsSuffix(s.Substring(last + 1)))
            {
                rest = s.Substring(0, last).TrimEnd(',', ' ');
                suffix = s.Substring(last + 1);
            }
            else
            {
                rest = s;
                suffix = string.Empty;
            }
        }

        static bool IsSuffix(string word)
        {
            return Suffixes.Contains(word.Trim().TrimEnd('.').ToLowerInvariant());
        }
    }
}
