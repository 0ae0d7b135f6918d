using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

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

        /// <summary>A date and time as an integer column stores it (the Kind is not looked at).</summary>
        internal static int EncodeDateTime(DateTime value)
        {
            return (int)((value.Ticks - Epoch.Ticks) / TimeSpan.TicksPerSecond);
        }

        /// <summary>An image as the PNG bytes a column stores.</summary>
        internal static byte[] ToPng(Image image)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>The image of stored bytes (a copy that keeps no stream open).</summary>
        internal static Image FromPng(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            using (var image = Image.FromStream(stream))
                return new Bitmap(image);
        }
    }
}
