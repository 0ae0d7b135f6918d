/*
 * Gives the full comma-joined name of any IPlaceName; the format string does not change the text.
 */
using System;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>Formats place names: the full name.</summary>
    public class PlaceNameFormatInfo : FormatInfo
    {
        public static PlaceNameFormatInfo Default { get; } = GetDefault<IPlaceName, PlaceNameFormatInfo>();

        protected override string GetCacheKey(string format, object arg)
        {
            return arg is PlaceName n ? (format ?? string.Empty) + "\u0001" + n.Name : null;
        }

        protected override string InnerFormat(string format, object arg, IFormatProvider formatProvider)
        {
            if (!(arg is IPlaceName name))
                return base.InnerFormat(format, arg, formatProvider);
            // Other IPlaceName kinds are normalised through PlaceName, which trims the parts of
            // their "FN" text and drops empty ones.
            return name is PlaceName pn ? pn.Name : new PlaceName(name.ToString("FN")).Name;
        }
    }
}
