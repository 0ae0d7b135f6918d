/*
 * Uses the "R" format (family name first) for NameFormat.Surname and "G" for any other value,
 * through the shared default formatter.
 */
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    public static class PersonNameExtensions
    {
        /// <summary>The name in the given order.</summary>
        public static string ToString(this IPersonName name, NameFormat format)
        {
            return PersonNameFormatInfo.Default.Format(format == NameFormat.Surname ? "R" : "G", name, null);
        }
    }
}
