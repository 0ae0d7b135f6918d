using System;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>Formats a fact type by its label (its tag name when it has no label).</summary>
    public class FactTypeFormatInfo : FormatInfo
    {
        public static FactTypeFormatInfo Default { get; } = GetDefault<IFactType, FactTypeFormatInfo>();

        protected override string InnerFormat(string format, object arg, IFormatProvider formatProvider)
        {
            if (!(arg is IFactType type))
                return base.InnerFormat(format, arg, formatProvider);
            return string.IsNullOrEmpty(type.Label) ? type.Name ?? string.Empty : type.Label;
        }
    }
}
