using System;
using System.Linq;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>
    /// Formats facts: null "Birth: 12 Mar 1850, London, England" (type label, then date, place and
    /// text where present); "t" the fact's text; "fl" the fact type label.
    /// </summary>
    public class FactFormatInfo : FormatInfo
    {
        public static FactFormatInfo Default { get; } = GetDefault<IFact, FactFormatInfo>();

        protected override string InnerFormat(string format, object arg, IFormatProvider formatProvider)
        {
            if (!(arg is IFact fact))
                return base.InnerFormat(format, arg, formatProvider);
            switch (format)
            {
                case "t":
                    return FormatText(fact);
                case "fl":
                    return fact.Type == null ? string.Empty : FactTypeFormatInfo.Default.Format(null, fact.Type, null);
                default:
                    var label = fact.Type == null ? string.Empty : FactTypeFormatInfo.Default.Format(null, fact.Type, null);
                    var details = string.Join(", ", new[] { fact.Date?.ToString(), fact.Place?.ToString(), FormatText(fact) }
                        .Where(s => !string.IsNullOrEmpty(s)));
                    return details.Length == 0 ? label : label.Length == 0 ? details : label + ": " + details;
            }
        }

        /// <summary>The fact's text as shown (the stored text unless a fact kind reads it otherwise).</summary>
        protected virtual string FormatText(IFact fact)
        {
            return fact.Text ?? string.Empty;
        }
    }
}
