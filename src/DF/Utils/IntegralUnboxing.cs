using System;
using System.Globalization;

namespace FTM.Data.DF.Utils
{
    /// <summary>
    /// Reads a boxed database value of any integral type (long, int, short, byte, ..., or a numeric
    /// string) as an int; the database hands out record columns as object.
    /// </summary>
    public static class IntegralUnboxing
    {
        /// <summary>The value as int; null and DBNull give 0.</summary>
        public static int ToInt32(object value) => ToNInt32(value) ?? 0;

        /// <summary>The value as int, or null for null and DBNull.</summary>
        public static int? ToNInt32(object value)
        {
            switch (value)
            {
                case null:
                case DBNull _:
                    return null;
                case int i:
                    return i;
                case long l:
                    return checked((int)l);
                case short s:
                    return s;
                case byte b:
                    return b;
                case sbyte sb:
                    return sb;
                case ushort us:
                    return us;
                case uint ui:
                    return checked((int)ui);
                case ulong ul:
                    return checked((int)ul);
                case bool flag:
                    return flag ? 1 : 0;
                case string text:
                    return string.IsNullOrWhiteSpace(text) ? (int?)null : int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
                default:
                    return Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
