/*
 * Turns Date values into display text by kind: a point gets its qualifier prefix, a range gets
 * Bet. or From wording, and a text date shows its text. The FormatInfo base caches results under
 * the format and the encoded date. Values that are not Dates go to the base formatter.
 */
using System;
using System.Globalization;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>
    /// Formats dates. Format null/"" gives the display form ("12 Mar 1850", "Abt. 1850",
    /// "Bet. 1840 and 1845", text dates as written).
    /// </summary>
    public class DateFormatInfo : FormatInfo
    {
        public static DateFormatInfo Default { get; } = GetDefault<IDate, DateFormatInfo>();

        protected override string GetCacheKey(string format, object arg)
        {
            // Keying by the encoded form lets equal dates share one cache entry; non-Date values
            // get no key and are not cached.
            return arg is Date d ? (format ?? string.Empty) + "\u0001" + d.Encode() : null;
        }

        protected override string InnerFormat(string format, object arg, IFormatProvider formatProvider)
        {
            if (!(arg is Date date))
                return base.InnerFormat(format, arg, formatProvider);
            // The format string has no effect on dates.
            switch (date)
            {
                case SDNDate point:
                    return Qualifier(point.Qualifier) + Point(point);
                case DateRange range:
                    // Range ends are shown without qualifiers, so a between range of 1840 and 1845
                    // gives "Bet. 1840 and 1845".
                    return range.Kind == DateRange.RangeKind.Between
                        ? "Bet. " + Point(range.Start) + " and " + Point(range.End)
                        : "From " + Point(range.Start) + " to " + Point(range.End);
                default:
                    return date.Text;
            }
        }

        static string Qualifier(DateQualifier q)
        {
            switch (q)
            {
                case DateQualifier.About: return "Abt. ";
                case DateQualifier.Estimated: return "Est. ";
                case DateQualifier.Calculated: return "Cal. ";
                case DateQualifier.Before: return "Bef. ";
                case DateQualifier.After: return "Aft. ";
                default: return string.Empty;
            }
        }

        static string Point(SDNDate d)
        {
            var y = d.YearValue.ToString(CultureInfo.InvariantCulture);
            if (d.Month == null) return y;
            // Month 3, day 12 and year 1850 give "12 Mar 1850"; a day is shown only when a month
            // is present.
            var m = Date.MonthAbbreviations[d.Month.Value - 1];
            return d.Day == null ? m + " " + y : d.Day.Value.ToString(CultureInfo.InvariantCulture) + " " + m + " " + y;
        }
    }
}
