/*
 * Formats a coordinate pair as text, each part written as an absolute value followed by a
 * hemisphere letter.
 */
using System;
using System.Globalization;

namespace FTM.Shared
{
    public static class LocationUtils
    {
        /// <summary>Coordinates as shown to people, e.g. 51.5, -0.1275 gives "51.5° N, 0.1275° W".</summary>
        public static string BuildLocationDisplayString(float latitude, float longitude)
        {
            return Part(latitude, "N", "S") + ", " + Part(longitude, "E", "W");
        }

        static string Part(float value, string positive, string negative)
        {
            // Invariant culture keeps a point as the decimal mark; zero counts as positive, so it
            // shows N or E.
            return Math.Abs(value).ToString("0.####", CultureInfo.InvariantCulture) + "° " + (value < 0 ? negative : positive);
        }
    }
}
