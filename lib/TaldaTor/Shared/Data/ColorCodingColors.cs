using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace TaldaTor.Shared.Data
{
    /// <summary>The colours offered for colour coding, and the mapping between Color and <see cref="SingleColors"/>.</summary>
    public static class ColorCodingColors
    {
        /// <summary>The palette in the order it is offered.</summary>
        public static IReadOnlyList<Color> Colors { get; } =
            ((SingleColors[])Enum.GetValues(typeof(SingleColors))).Select(GetColor).ToArray();

        /// <summary>
        /// The palette entry of a colour, matched on its ARGB (so a named Color with the same value
        /// matches too). A colour outside the palette gives a value that is no defined member.
        /// </summary>
        public static SingleColors GetSingleColor(Color color) => (SingleColors)color.ToArgb();

        public static Color GetColor(SingleColors color) => Color.FromArgb((int)color);
    }
}
