using System;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>An object whose text comes from a replaceable formatter.</summary>
    public interface IFormattableEx : IFormattable
    {
        FormatInfo Formatter { get; set; }
        string ToString(string format);
        string ToString(IFormatProvider formatProvider);
    }
}
