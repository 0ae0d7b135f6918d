/*
 * Keeps a name as three space-normalised parts; EncodeOrEmpty writes the slash-marked stored form
 * and the Text setter reads it back, equality and hashing compare that form, and display goes
 * through PersonNameFormatInfo.
 */
using System;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>
    /// A person's name. Stored form (Text, Decode, EncodeOrEmpty) marks the family name with
    /// slashes: "John William /Smith/ Jr."; text without slashes is all given names.
    /// </summary>
    public class PersonName : IPersonName, IEquatable<PersonName>
    {
        string _given = string.Empty, _family = string.Empty, _suffix = string.Empty;

        /// <summary>A name read from its stored form.</summary>
        public PersonName(string encoded)
        {
            // Goes through the Text setter, so the parts are parsed from the stored form.
            Text = encoded;
        }

        public PersonName(string givenName, string familyName, string nameSuffix)
        {
            _given = Clean(givenName);
            _family = Clean(familyName);
            _suffix = Clean(nameSuffix);
        }

        public string GivenName => _given;
        public string FamilyName => _family;
        public string NameSuffix => _suffix;
        public string FullNameReversed => PersonNameFormatInfo.Default.Format("R", this, null);

        /// <summary>The stored form; setting it reads the parts again.</summary>
        public string Text
        {
            get => EncodeOrEmpty(_given, _family, _suffix);
            set
            {
                var s = value ?? string.Empty;
                int a = s.IndexOf('/');
                if (a < 0)
                {
                    // Without a slash the whole text is given names, e.g. "John William" has an
                    // empty family name and suffix.
                    _given = Clean(s); _family = _suffix = string.Empty;
                    return;
                }
                // Without a second slash everything after the first is the family name and there
                // is no suffix, e.g. "John /Smith" gives family "Smith".
                int b = s.IndexOf('/', a + 1);
                _given = Clean(s.Substring(0, a));
                _family = Clean(b < 0 ? s.Substring(a + 1) : s.Substring(a + 1, b - a - 1));
                _suffix = b < 0 ? string.Empty : Clean(s.Substring(b + 1));
            }
        }

        public static PersonName Decode(string encoded)
        {
            return new PersonName(encoded);
        }

        /// <summary>The stored form of the parts, or "" when all are empty.</summary>
        public static string EncodeOrEmpty(string givenName, string familyName, string nameSuffix)
        {
            string g = Clean(givenName), f = Clean(familyName), s = Clean(nameSuffix);
            if (g.Length == 0 && f.Length == 0 && s.Length == 0)
                return string.Empty;
            var text = g;
            // Slashes are written whenever a suffix exists, even with an empty family name:
            // ("John", "", "Jr.") gives "John // Jr.", which reads back with the suffix intact.
            if (f.Length > 0 || s.Length > 0)
                text = (text.Length > 0 ? text + " " : text) + "/" + f + "/";
            return s.Length > 0 ? text + " " + s : text;
        }

        static string Clean(string s)
        {
            // Splits on spaces and tabs and rejoins with single spaces: "  John\t William "
            // becomes "John William", and null becomes "".
            return string.Join(" ", (s ?? string.Empty).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
        }

        public override string ToString()
        {
            return PersonNameFormatInfo.Default.Format(null, this, null);
        }

        /// <summary>
        /// Names are equal when their cleaned stored forms match, so extra spaces in the parts make
        /// no difference.
        /// </summary>
        public bool Equals(PersonName other) => other != null && other.Text == Text;
        public override bool Equals(object obj) => Equals(obj as PersonName);
        public override int GetHashCode() => Text.GetHashCode();
    }
}
