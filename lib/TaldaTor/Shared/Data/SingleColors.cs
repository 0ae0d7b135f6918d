/*
 * Lists the palette colours with their ARGB values as the enum values, so a member cast to int can
 * be passed to Color.FromArgb.
 */
namespace TaldaTor.Shared.Data
{
    /// <summary>The colour-coding palette; each value is the colour's ARGB.</summary>
    public enum SingleColors
    {
        /// <summary>
        /// Values above int.MaxValue need an unchecked cast and are stored as negative ints.
        /// </summary>
        Red = unchecked((int)0xFFE53935),
        Orange = unchecked((int)0xFFFB8C00),
        Yellow = unchecked((int)0xFFFDD835),
        Green = unchecked((int)0xFF43A047),
        Teal = unchecked((int)0xFF00897B),
        Blue = unchecked((int)0xFF1E88E5),
        Purple = unchecked((int)0xFF8E24AA),
        Pink = unchecked((int)0xFFEC407A),
        Brown = unchecked((int)0xFF6D4C41),
        Gray = unchecked((int)0xFF757575)
    }
}
