using System;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Which members of a fact an edit changes (a flag set).</summary>
    [Flags]
    public enum FactMember
    {
        None = 0,
        Date = 1,
        Place = 2,
        Description = 4,
        Text = Description,
        All = Date | Place | Description,
    }
}
