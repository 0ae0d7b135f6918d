using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.DB
{
    /// <summary>Converts between stored date text and dates.</summary>
    public static class DateExtensions
    {
        /// <summary>Reads a stored date; null or blank text gives null, unreadable text a text date.</summary>
        public static IDate DecodeDate(this string encoded)
        {
            return Date.Parse(encoded);
        }

        /// <summary>The stored form of a date; null for no date.</summary>
        public static string EncodeDate(this Date date)
        {
            return date?.Encode();
        }
    }
}
