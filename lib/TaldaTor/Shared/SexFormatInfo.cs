using System;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>Formats a sex as "Male", "Female" or "Unknown"; also reads stored sex texts ("1", "M", "Male").</summary>
    public class SexFormatInfo : FormatInfo
    {
        public static SexFormatInfo Default { get; } = GetDefault<Sex, SexFormatInfo>();

        protected override string InnerFormat(string format, object arg, IFormatProvider formatProvider)
        {
            if (arg is string s)
                arg = Parse(s);
            if (!(arg is Sex sex))
                return base.InnerFormat(format, arg, formatProvider);
            switch (sex)
            {
                case Sex.Male: return "Male";
                case Sex.Female: return "Female";
                default: return "Unknown";
            }
        }

        /// <summary>A stored sex text to Sex: the number ("1", "2"), a letter or the word; anything else is Unknown.</summary>
        public static Sex Parse(string text)
        {
            switch (text?.Trim().ToUpperInvariant())
            {
                case "1": case "M": case "MALE": return Sex.Male;
                case "2": case "F": case "FEMALE": return Sex.Female;
                default: return Sex.Unknown;
            }
        }
    }
}
