/*
 * Records a crop rectangle together with the pixel size and hash of the picture it cuts, for
 * comparing crops and converting them to a WPF Rect; all values except CroppedFileHash are fixed
 * at construction, and that one is left out of equality and hashing.
 */
using System;

namespace TaldaTor.Shared
{
    /// <summary>A rectangular crop in pixels of the original picture.</summary>
    public class CropRect : ICropShape
    {
        public CropRect(double x, double y, double width, double height, int imageWidthPixels, int imageHeightPixels, string originalFileHash)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            ImageWidthPixels = imageWidthPixels;
            ImageHeightPixels = imageHeightPixels;
            OriginalFileHash = originalFileHash;
        }

        public double X { get; }
        public double Y { get; }
        public double Width { get; }
        public double Height { get; }
        public int ImageWidthPixels { get; }
        public int ImageHeightPixels { get; }
        public string OriginalFileHash { get; }
        public string CroppedFileHash { get; set; }

        /// <summary>Two crops are equal when they cut the same rectangle from the same picture.</summary>
        public override bool Equals(object obj) =>
            obj is CropRect r && r.X == X && r.Y == Y && r.Width == Width && r.Height == Height
            && r.ImageWidthPixels == ImageWidthPixels && r.ImageHeightPixels == ImageHeightPixels
            && string.Equals(r.OriginalFileHash, OriginalFileHash, StringComparison.Ordinal);

        /// <summary>
        /// Hashes the same seven fields Equals compares, so equal crops give equal hashes; the
        /// doubles compare exactly, so 0.1+0.2 and 0.3 count as different.
        /// </summary>
        public override int GetHashCode() => (X, Y, Width, Height, ImageWidthPixels, ImageHeightPixels, OriginalFileHash).GetHashCode();

        /// <summary>
        /// Drops the image size and both hashes; the Rect stays in pixels of the original picture.
        /// </summary>
        public static explicit operator System.Windows.Rect(CropRect r) => new System.Windows.Rect(r.X, r.Y, r.Width, r.Height);
    }
}
