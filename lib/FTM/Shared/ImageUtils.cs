using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;

namespace FTM.Shared
{
    /// <summary>Kinds of media files by extension, thumbnails and cropped profile pictures.</summary>
    public static class ImageUtils
    {
        /// <summary>The extension of album-walk (tap) files.</summary>
        public const string TapExtension = ".tap";
        /// <summary>The longer side of a thumbnail, in pixels.</summary>
        public const int ThumbnailSize = 160;

        static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".jpe", ".png", ".bmp", ".gif", ".tif", ".tiff" };
        static readonly string[] StoryExtensions = { ".txt", ".rtf", ".doc", ".docx", ".odt", ".pdf", ".htm", ".html" };

        public static bool IsImage(string filePath) => HasExtension(filePath, ImageExtensions);

        /// <summary>A text document (story).</summary>
        public static bool IsStory(string filePath) => HasExtension(filePath, StoryExtensions);

        public static bool IsTap(string filePath) => HasExtension(filePath, new[] { TapExtension });

        /// <summary>
        /// A thumbnail (a Bitmap whose longer side is at most ThumbnailSize) of an image file, or
        /// null when the file is missing or not a readable image. The file is not kept open.
        /// </summary>
        public static object CreateThumbnail(string filePath)
        {
            if (!IsImage(filePath) || !File.Exists(filePath))
                return null;
            try
            {
                using (var image = Load(filePath))
                {
                    double scale = Math.Min(1.0, (double)ThumbnailSize / Math.Max(image.Width, image.Height));
                    var width = Math.Max(1, (int)Math.Round(image.Width * scale));
                    var height = Math.Max(1, (int)Math.Round(image.Height * scale));
                    var thumb = new Bitmap(width, height);
                    using (var g = Graphics.FromImage(thumb))
                    {
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.DrawImage(image, 0, 0, width, height);
                    }
                    return thumb;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is IOException || e is OutOfMemoryException || e is ExternalException)
            {
                return null;
            }
        }

        /// <summary>Saves the part rect (in pixels) of an image file as a PNG file; false when it fails.</summary>
        public static bool SaveProfilePicture(string sourceFilePath, string destFilePath, Rect rect)
        {
            if (string.IsNullOrEmpty(sourceFilePath) || !File.Exists(sourceFilePath))
                return false;
            try
            {
                using (var image = Load(sourceFilePath))
                    return SaveCrop(image, destFilePath, rect);
            }
            catch (Exception e) when (e is ArgumentException || e is IOException || e is OutOfMemoryException || e is ExternalException)
            {
                return false;
            }
        }

        /// <summary>Saves the part rect (in pixels) of an image in memory (an Image, the bytes of an image file, or a stream) as a PNG file; false when it fails.</summary>
        public static bool SaveProfilePicture(object image, string destFilePath, Rect rect)
        {
            try
            {
                switch (image)
                {
                    case Image img:
                        return SaveCrop(img, destFilePath, rect);
                    case byte[] bytes:
                        using (var ms = new MemoryStream(bytes))
                        using (var img = Image.FromStream(ms))
                            return SaveCrop(img, destFilePath, rect);
                    case Stream stream:
                        using (var img = Image.FromStream(stream))
                            return SaveCrop(img, destFilePath, rect);
                    default:
                        return false;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is IOException || e is OutOfMemoryException || e is ExternalException)
            {
                return false;
            }
        }

        static bool SaveCrop(Image image, string destFilePath, Rect rect)
        {
            if (string.IsNullOrEmpty(destFilePath) || rect.IsEmpty)
                return false;
            var area = Rectangle.Intersect(
                new Rectangle((int)Math.Round(rect.X), (int)Math.Round(rect.Y), (int)Math.Round(rect.Width), (int)Math.Round(rect.Height)),
                new Rectangle(0, 0, image.Width, image.Height));
            if (area.Width <= 0 || area.Height <= 0)
                return false;
            FileUtils.EnsureFolderOf(destFilePath);
            using (var crop = new Bitmap(area.Width, area.Height))
            {
                using (var g = Graphics.FromImage(crop))
                    g.DrawImage(image, new Rectangle(0, 0, area.Width, area.Height), area, GraphicsUnit.Pixel);
                crop.Save(destFilePath, ImageFormat.Png);
            }
            return true;
        }

        static Image Load(string filePath)
        {
            // Read through memory so the file is not locked while the image lives.
            var ms = new MemoryStream(File.ReadAllBytes(filePath));
            return Image.FromStream(ms);
        }

        static bool HasExtension(string filePath, string[] extensions)
        {
            if (string.IsNullOrEmpty(filePath))
                return false;
            string ext;
            try { ext = Path.GetExtension(filePath); }
            catch (ArgumentException) { return false; }
            return Array.Exists(extensions, e => string.Equals(e, ext, StringComparison.OrdinalIgnoreCase));
        }
    }
}
