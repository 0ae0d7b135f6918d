/*
 * Shows a place as its name, passing format and provider on to the shared PlaceNameFormatInfo; a
 * place with no name gives an empty string.
 */
using System;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>Formats places by their name (their full name).</summary>
    public class PlaceFormatInfo : FormatInfo
    {
        protected override string InnerFormat(string format, object arg, IFormatProvider formatProvider)
        {
            if (!(arg is IPlace place))
                return base.InnerFormat(format, arg, formatProvider);
            return place.Name == null ? string.Empty : PlaceNameFormatInfo.Default.Format(format, place.Name, formatProvider);
        }
    }
}
