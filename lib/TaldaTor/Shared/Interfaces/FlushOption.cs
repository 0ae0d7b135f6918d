using System;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>What a cache flush clears (a flag set).</summary>
    [Flags]
    public enum FlushOption
    {
        None = 0,
        Objects = 1,
        Categories = 2,
        All = Objects | Categories,
    }
}
