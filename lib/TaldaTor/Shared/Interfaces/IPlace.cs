/*
 * A place has a structured name and a display name, plus a code and coordinates, each of which may
 * be null.
 */
using System;
using FTM.Shared;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>A place.</summary>
    public interface IPlace : IIdentifiable<PlaceID>, IComparable<IPlace>, IFormattableEx
    {
        IPlaceName Name { get; set; }
        string DisplayName { get; set; }
        int? Code { get; }
        float? Latitude { get; }
        float? Longitude { get; }
    }
}
