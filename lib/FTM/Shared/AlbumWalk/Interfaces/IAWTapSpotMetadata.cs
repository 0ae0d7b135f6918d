using System;
using TaldaTor.Shared.Interfaces;

namespace FTM.Shared.AlbumWalk.Interfaces
{
    /// <summary>The data a spot carries; the person linked to it.</summary>
    public interface IAWTapSpotMetadata
    {
        Guid? LinkedPersonGuid { get; }
        /// <summary>The linked person of the tree, or null when none or not in the tree.</summary>
        IPerson LinkedPerson { get; }
    }
}
