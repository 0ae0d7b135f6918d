using System;

namespace FTM.Data.NextDB
{
    /// <summary>
    /// Helpers of the tree database for values stored in its columns.
    /// </summary>
    public static partial class NextDbUtil
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// A date and time stored as an integer column: seconds since 1 January 1970.
        /// </summary>
        public static DateTime DecodeDateTime(int value)
        {
            return Epoch.AddSeconds(value);
        }
    }
}
