using System;
using System.Linq;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>
    /// A place name: comma-separated parts from the most local to the widest, plus an optional
    /// place-authority code and coordinates (see PlaceNameExtensions for the stored form).
    /// </summary>
    public class PlaceName : IPlaceName, IEquatable<PlaceName>
    {
        public PlaceName(string name)
        {
            Name = string.Join(", ", (name ?? string.Empty).Split(',').Select(p => p.Trim()).Where(p => p.Length > 0));
        }

        public PlaceName(IPlaceName other) : this(other?.ToString("FN"))
        {
            if (other == null) return;
            Code = other.Code;
            Latitude = other.Latitude;
            Longitude = other.Longitude;
        }

        /// <summary>The full name, parts joined by ", ".</summary>
        public string Name { get; }
        public int? Code { get; set; }
        public float? Latitude { get; set; }
        public float? Longitude { get; set; }

        public override string ToString() => ToString(null);

        public string ToString(string format)
        {
            return PlaceNameFormatInfo.Default.Format(format, this, null);
        }

        public bool Equals(PlaceName other) => other != null && other.EncodePlaceName() == this.EncodePlaceName();
        public override bool Equals(object obj) => Equals(obj as PlaceName);
        public override int GetHashCode() => this.EncodePlaceName().GetHashCode();
    }
}
