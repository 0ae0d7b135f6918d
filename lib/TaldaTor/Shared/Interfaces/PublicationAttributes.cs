/*
 * Flag bits of a publication that combine with OR: ReadOnly | Hidden gives 3.
 */
using System;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Flags of a publication.</summary>
    [Flags]
    public enum PublicationAttributes
    {
        None = 0,
        ReadOnly = 1,
        Hidden = 2,
    }
}
