using System;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>
    /// Formats name facts and names: the name in the PersonNameFormatInfo formats (null, "G", "R"); "t" the displayed name; other formats ("fl") as facts.
    /// </summary>
    public class PersonNameFactFormatInfo : FactFormatInfo
    {
        protected override string InnerFormat(string format, object arg, IFormatProvider formatProvider)
        {
            if (arg is IPersonName name && (format == null || format.Length <= 1 && format != "t"))
                return PersonNameFormatInfo.FormatName(format, name);
            return base.InnerFormat(format, arg, formatProvider);
        }

        protected override string FormatText(IFact fact)
        {
            return fact is IPersonName name ? PersonNameFormatInfo.FormatName(null, name) : base.FormatText(fact);
        }
    }
}
