using System;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>The data of a place, also usable as an IPlace that is not (yet) stored.</summary>
    public class Place : IPlace
    {
        public Place() { }

        public Place(IPlaceName name, int? code, float? latitude, float? longitude)
        {
            Name = name;
            Code = code;
            Latitude = latitude;
            Longitude = longitude;
        }

        /// <summary>The record id; None for a place that is not stored.</summary>
        public PlaceID ID { get; set; }
        public IPlaceName Name { get; set; }
        public string DisplayName { get; set; }
        public int? Code { get; set; }
        public float? Latitude { get; set; }
        public float? Longitude { get; set; }

        /// <summary>Ordered by display text, ignoring case; null sorts first.</summary>
        public int CompareTo(IPlace other) => other == null ? 1 : string.Compare(ToString(), other.ToString(), StringComparison.CurrentCultureIgnoreCase);

        /// <summary>Formats the place (the shared PlaceFormatInfo by default); when set to null, ToString gives the display name or else the full name.</summary>
        public FormatInfo Formatter { get; set; } = FormatInfo.GetDefault<IPlace, PlaceFormatInfo>();

        public override string ToString() => ToString(null, null);
        public string ToString(string format) => ToString(format, null);
        public string ToString(IFormatProvider formatProvider) => ToString(null, formatProvider);

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (Formatter != null)
                return Formatter.Format(format, this, formatProvider);
            return !string.IsNullOrEmpty(DisplayName) ? DisplayName : Name?.ToString(format) ?? string.Empty;
        }
    }
}
