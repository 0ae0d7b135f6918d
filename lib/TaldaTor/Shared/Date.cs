/*
 * Reads dates typed or stored as text into one of three kinds: a parenthesised or unreadable
 * string becomes a text Date, a possibly qualified single point becomes an SDNDate, and a BET or
 * FROM form becomes a DateRange. Parse trims and tokenizes the input and picks the range or point
 * path from the first token. It falls back to a text date whenever a part fails. Equals and
 * GetHashCode compare the Encode form, so dates that encode alike are equal, and ToString goes
 * through the shared DateFormatInfo.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>
    /// A genealogy date. This class itself holds a date that could not be read (kept as its text);
    /// <see cref="SDNDate"/> is a single (possibly partial or qualified) date, <see cref="DateRange"/>
    /// a between/from-to range. Stored form (Encode/Parse): GEDCOM style, e.g. "12 MAR 1850",
    /// "ABT 1850", "BET 1840 AND 1845", "FROM 1840 TO 1845", "(text)".
    /// </summary>
    public class Date : IDate, IEquatable<Date>
    {
        /// <summary>
        /// Indexed by month number minus one; DateFormatInfo uses it for display, so month 3 gives
        /// "Mar".
        /// </summary>
        internal static readonly string[] MonthAbbreviations =
            { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

        public Date(string text)
        {
            // Null text is kept as empty, so such a date encodes as "()"; Text stays null only for
            // the subclasses' read dates.
            Text = text ?? string.Empty;
        }

        /// <summary>
        /// For subclasses, which leave Text null.
        /// </summary>
        protected Date()
        {
        }

        /// <summary>The free text of a date that could not be read; null for a read date.</summary>
        public string Text { get; }

        /// <summary>
        /// A text date has no year.
        /// </summary>
        public virtual int? Year => null;

        /// <summary>Sort position: the serial day number scaled, text dates last.</summary>
        internal virtual long SortKey => long.MaxValue;

        /// <summary>The stored (GEDCOM style) form.</summary>
        public virtual string Encode()
        {
            // The parentheses mark a text date; Parse strips them, so "(spring)" reads back as the
            // same text date.
            return "(" + Text + ")";
        }

        public override string ToString()
        {
            return DateFormatInfo.Default.Format(null, this, null);
        }

        /// <summary>
        /// Two dates that encode to the same string are equal, and GetHashCode hashes that same
        /// string to stay consistent.
        /// </summary>
        public bool Equals(Date other) => other != null && other.Encode() == Encode();
        public override bool Equals(object obj) => Equals(obj as Date);
        public override int GetHashCode() => Encode().GetHashCode();

        /// <summary>Reads a date from stored or typed text; null for null/blank text, a text date when unreadable.</summary>
        public static Date Parse(string s)
        {
            // Blank input gives no date at all rather than an empty text date.
            if (string.IsNullOrWhiteSpace(s))
                return null;
            s = s.Trim();
            // A fully parenthesised string is a text date: "(spring)" keeps "spring".
            if (s.Length >= 2 && s[0] == '(' && s[s.Length - 1] == ')')
                return new Date(s.Substring(1, s.Length - 2));

            var tokens = Tokenize(s);
            if (tokens.Count > 0)
            {
                var first = tokens[0].ToLowerInvariant();
                // "BET 1840 AND 1845" tokenizes to [BET, 1840, AND, 1845], so the separator is at
                // index 2 and each side holds one token.
                if (first == "bet" || first == "btw" || first == "between")
                {
                    int and = tokens.FindIndex(1, t => t.Equals("and", StringComparison.OrdinalIgnoreCase) || t == "-");
                    // The separator must be past index 1 so the start has a token; if either side
                    // is no date, the whole input becomes a text date, not a point.
                    if (and > 1)
                    {
                        var a = ParsePoint(tokens.GetRange(1, and - 1), DateQualifier.None);
                        var b = ParsePoint(tokens.Skip(and + 1).ToList(), DateQualifier.None);
                        if (a != null && b != null)
                            return new DateRange(DateRange.RangeKind.Between, a, b);
                    }
                }
                else if (first == "from")
                {
                    // Works like the between form, with "to" as the only separator.
                    int to = tokens.FindIndex(1, t => t.Equals("to", StringComparison.OrdinalIgnoreCase));
                    if (to > 1)
                    {
                        var a = ParsePoint(tokens.GetRange(1, to - 1), DateQualifier.None);
                        var b = ParsePoint(tokens.Skip(to + 1).ToList(), DateQualifier.None);
                        if (a != null && b != null)
                            return new DateRange(DateRange.RangeKind.FromTo, a, b);
                    }
                }
                else
                {
                    // A leading qualifier is dropped before the point is read: "Abt. 1850"
                    // tokenizes to [Abt, 1850], which is lowercased to "abt" and gives an About
                    // date for 1850.
                    var qualifier = ReadQualifier(first);
                    var point = ParsePoint(qualifier == DateQualifier.None ? tokens : tokens.Skip(1).ToList(), qualifier);
                    if (point != null)
                        return point;
                }
            }
            // Anything not read as a range or a point is kept as its trimmed text.
            return new Date(s);
        }

        /// <summary>
        /// Splits on spaces, commas and tabs and trims trailing dots, so "Mar." and "Abt." match
        /// the month and qualifier names.
        /// </summary>
        static List<string> Tokenize(string s)
        {
            var tokens = new List<string>();
            foreach (var part in s.Split(new[] { ' ', ',', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var p = part.TrimEnd('.');
                // "1840-1845" is read as a between range by the caller; ISO dates stay one token
                if (p.Length > 0 && p != "-" && p.IndexOf('-') > 0 && p.Split('-').Length == 2 && p.Split('-').All(x => x.All(char.IsDigit) && x.Length == 4))
                {
                    var ab = p.Split('-');
                    // "bet" is added only when the pair is the first token, so "1840-1845" becomes
                    // [bet, 1840, and, 1845].
                    if (tokens.Count == 0) tokens.Add("bet");
                    tokens.Add(ab[0]); tokens.Add("and"); tokens.Add(ab[1]);
                }
                else if (p.Length > 0)
                    tokens.Add(p);
            }
            return tokens;
        }

        /// <summary>
        /// Expects a lowercased token, as Parse passes it; an unknown word gives None, so Parse
        /// reads that token as part of the date.
        /// </summary>
        static DateQualifier ReadQualifier(string token)
        {
            switch (token)
            {
                case "abt": case "about": case "circa": case "ca": case "c": case "approx": return DateQualifier.About;
                case "est": case "estimated": return DateQualifier.Estimated;
                case "cal": case "calc": case "calculated": return DateQualifier.Calculated;
                case "bef": case "before": return DateQualifier.Before;
                case "aft": case "after": return DateQualifier.After;
                default: return DateQualifier.None;
            }
        }

        /// <summary>Reads "d M y", "M d y", "M y", "y" or "yyyy-mm-dd"; null when the tokens are no date.</summary>
        static SDNDate ParsePoint(List<string> t, DateQualifier qualifier)
        {
            int y, d; int? m;
            switch (t.Count)
            {
                // A single token is an ISO date such as "1850-03-12" when it has three
                // dash-separated parts, and otherwise must be a bare year.
                case 1:
                    var iso = t[0].Split('-');
                    // NumberStyles.None accepts plain digits only, so signs and spaces fail.
                    if (iso.Length == 3 && TryYear(iso[0], out y) && int.TryParse(iso[1], NumberStyles.None, CultureInfo.InvariantCulture, out var im)
                        && int.TryParse(iso[2], NumberStyles.None, CultureInfo.InvariantCulture, out d))
                        return Make(d, im, y, qualifier);
                    return TryYear(t[0], out y) ? new SDNDate(null, null, y, qualifier) : null;
                case 2:
                    return (m = Month(t[0])) != null && TryYear(t[1], out y) ? new SDNDate(null, m, y, qualifier) : null;
                // Day-month-year is tried before month-day-year, so "12 Mar 1850" and "Mar 12
                // 1850" both give 12 March 1850.
                case 3:
                    if ((m = Month(t[1])) != null && int.TryParse(t[0], NumberStyles.None, CultureInfo.InvariantCulture, out d) && TryYear(t[2], out y))
                        return Make(d, m.Value, y, qualifier);
                    if ((m = Month(t[0])) != null && int.TryParse(t[1], NumberStyles.None, CultureInfo.InvariantCulture, out d) && TryYear(t[2], out y))
                        return Make(d, m.Value, y, qualifier);
                    return null;
                // Any other count, including four or more tokens, is no date.
                default:
                    return null;
            }
        }

        static SDNDate Make(int day, int month, int year, DateQualifier qualifier)
        {
            // The month is checked first so DaysInMonth only gets a valid month, and TryYear has
            // already kept the year in 1–9999. With that, 29 Feb 1900 is rejected and 29 Feb 1904
            // is accepted.
            if (month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(year, month))
                return null;
            return new SDNDate(day, month, year, qualifier);
        }

        static bool TryYear(string s, out int year)
        {
            // Years 1 to 9999, the range that DateTime.DaysInMonth accepts.
            return int.TryParse(s, NumberStyles.None, CultureInfo.InvariantCulture, out year) && year >= 1 && year <= 9999;
        }

        static int? Month(string s)
        {
            // At least three letters are needed, so "Ma" or "Ju" is not read as a month.
            if (s.Length < 3 || !s.All(char.IsLetter))
                return null;
            var names = CultureInfo.InvariantCulture.DateTimeFormat.MonthNames;
            // A case-insensitive prefix of an invariant month name matches, and the first match in
            // calendar order wins: "Mar" gives 3 and "Sept" gives 9.
            for (int i = 0; i < 12; i++)
                if (names[i].StartsWith(s, StringComparison.OrdinalIgnoreCase) || (s.Equals("sept", StringComparison.OrdinalIgnoreCase) && i == 8))
                    return i + 1;
            return null;
        }
    }
}
