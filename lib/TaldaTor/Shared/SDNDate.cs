using System;
using System.Globalization;

namespace TaldaTor.Shared
{
    /// <summary>
    /// A single date point, possibly partial (no day, or no day and month) and qualified
    /// (about, before, …), with its serial day number (Julian day number, Gregorian calendar;
    /// a missing day or month counts as the first one).
    /// </summary>
    public class SDNDate : Date
    {
        public SDNDate(int? day, int? month, int year, DateQualifier qualifier = DateQualifier.None)
        {
            Day = month == null ? null : day;
            Month = month;
            YearValue = year;
            Qualifier = qualifier;
        }

        public int? Day { get; }
        public int? Month { get; }
        public int YearValue { get; }
        public DateQualifier Qualifier { get; }

        public override int? Year => YearValue;

        /// <summary>True for a full day date without a qualifier.</summary>
        public bool IsExact => Day != null && Qualifier == DateQualifier.None;

        /// <summary>Serial day number (Julian day number) of the date.</summary>
        public int SDN
        {
            get
            {
                int d = Day ?? 1, m = Month ?? 1, y = YearValue;
                int a = (14 - m) / 12, yy = y + 4800 - a, mm = m + 12 * a - 3;
                return d + (153 * mm + 2) / 5 + 365 * yy + yy / 4 - yy / 100 + yy / 400 - 32045;
            }
        }

        internal override long SortKey =>
            (long)SDN * 3 + (Qualifier == DateQualifier.Before ? 0 : Qualifier == DateQualifier.After ? 2 : 1);

        public override string Encode()
        {
            string q;
            switch (Qualifier)
            {
                case DateQualifier.About: q = "ABT "; break;
                case DateQualifier.Estimated: q = "EST "; break;
                case DateQualifier.Calculated: q = "CAL "; break;
                case DateQualifier.Before: q = "BEF "; break;
                case DateQualifier.After: q = "AFT "; break;
                default: q = string.Empty; break;
            }
            return q + EncodePoint();
        }

        internal string EncodePoint()
        {
            var y = YearValue.ToString(CultureInfo.InvariantCulture);
            if (Month == null) return y;
            var m = MonthAbbreviations[Month.Value - 1].ToUpperInvariant();
            return Day == null ? m + " " + y : Day.Value.ToString(CultureInfo.InvariantCulture) + " " + m + " " + y;
        }
    }
}
