/*
 * Turns a source into display text by the argument's type, checking master sources first; any
 * other argument goes to the base formatter.
 */
using System;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>Formats master sources by their title (the author when untitled).</summary>
    public class SourceFormatInfo : FormatInfo
    {
        public static SourceFormatInfo Default { get; } = GetDefault<IMasterSource, SourceFormatInfo>();

        protected override string InnerFormat(string format, object arg, IFormatProvider formatProvider)
        {
            switch (arg)
            {
                case IMasterSource master:
                    // A null, empty or whitespace title falls back to the author; a null author
                    // gives an empty string, never null.
                    return !string.IsNullOrWhiteSpace(master.Title) ? master.Title.Trim() : master.Author?.Trim() ?? string.Empty;
                case ISource source:
                    return source.Title?.Trim() ?? string.Empty;
                default:
                    return base.InnerFormat(format, arg, formatProvider);
            }
        }
    }
}
