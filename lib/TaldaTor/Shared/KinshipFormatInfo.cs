using System;
using TaldaTor.Shared.Data;

namespace TaldaTor.Shared
{
    /// <summary>Formats a kinship by its role in words: "FM" gives "Father's mother".</summary>
    public class KinshipFormatInfo : FormatInfo
    {
        public static KinshipFormatInfo Default { get; } = GetDefault<IKinship, KinshipFormatInfo>();

        protected override string InnerFormat(string format, object arg, IFormatProvider formatProvider)
        {
            return arg is IKinship kinship ? kinship.Role.ToKinship() ?? string.Empty : base.InnerFormat(format, arg, formatProvider);
        }
    }
}
