using System;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Which parts of a citation are set (a flag set).</summary>
    [Flags]
    public enum CitationInfo
    {
        None = 0,
        Text = 1,
        Location = 2,
        Master = 4,
    }
}
