using System.Globalization;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>
    /// Stored form of place names: the full name, followed by "|code|latitude|longitude" (invariant
    /// numbers, empty when unset) only when any of them is set.
    /// </summary>
    public static class PlaceNameExtensions
    {
        public static string EncodePlaceName(this IPlaceName name)
        {
            if (name == null) return null;
            var text = name.ToString("FN") ?? string.Empty;
            if (name.Code == null && name.Latitude == null && name.Longitude == null)
                return text;
            return text + "|" + name.Code?.ToString(CultureInfo.InvariantCulture)
                   + "|" + name.Latitude?.ToString("R", CultureInfo.InvariantCulture)
                   + "|" + name.Longitude?.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>Reads a stored place name; null gives null.</summary>
        public static PlaceName DecodePlaceName(this string encoded)
        {
            if (encoded == null) return null;
            var parts = encoded.Split('|');
            if (parts.Length < 4)
                return new PlaceName(encoded);
            int n = parts.Length;
            var name = new PlaceName(string.Join("|", parts, 0, n - 3));
            if (int.TryParse(parts[n - 3], NumberStyles.Integer, CultureInfo.InvariantCulture, out var code)) name.Code = code;
            if (float.TryParse(parts[n - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)) name.Latitude = lat;
            if (float.TryParse(parts[n - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon)) name.Longitude = lon;
            return name;
        }
    }
}
