using System.Collections.Generic;

namespace FTM.Shared.AlbumWalk.Interfaces
{
    /// <summary>The story part of a tap file.</summary>
    public interface IAWTapFile
    {
        IReadOnlyList<IAWTapSpot> Spots { get; }
    }
}
