/*
 * Draws the shared media-folder thumbnail in code once, on first read of MediaFolder, and hands
 * every caller that same Image instance.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FTM.Shared
{
    /// <summary>Images shared by the whole program.</summary>
    public static class GlobalResources
    {
        /// <summary>
        /// Lazy's default thread-safety mode runs DrawFolder only once even if first reads race.
        /// </summary>
        private static readonly Lazy<Image> _mediaFolder = new Lazy<Image>(DrawFolder);

        /// <summary>The thumbnail shown for a media folder (a 64×64 yellow folder).</summary>
        public static Image MediaFolder => _mediaFolder.Value;

        private static Image DrawFolder()
        {
            var bmp = new Bitmap(64, 64);
            using (var g = Graphics.FromImage(bmp))
            using (var back = new SolidBrush(Color.FromArgb(230, 180, 60)))
            using (var front = new SolidBrush(Color.FromArgb(250, 205, 90)))
            using (var pen = new Pen(Color.FromArgb(170, 120, 30)))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                // Transparent background keeps the pixels outside the folder shapes see-through.
                g.Clear(Color.Transparent);
                // Tab spans y 10–20 and the body starts at 16, so 6 pixels of tab show above it.
                g.FillRectangle(back, 4, 10, 24, 10);
                g.FillRectangle(back, 4, 16, 56, 38);
                // Lighter front panel starts 6 pixels lower, leaving a darker strip along the top
                // of the body.
                g.FillRectangle(front, 4, 22, 56, 32);
                g.DrawRectangle(pen, 4, 16, 56, 38);
            }
            return bmp;
        }
    }
}
