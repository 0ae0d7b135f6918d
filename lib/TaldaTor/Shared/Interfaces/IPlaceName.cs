namespace TaldaTor.Shared.Interfaces
{
    /// <summary>A place name ("London, Middlesex, England") with its optional authority code and coordinates.</summary>
    public interface IPlaceName
    {
        int? Code { get; }
        float? Latitude { get; }
        float? Longitude { get; }
        /// <summary>null or "FN": the full name.</summary>
        string ToString(string format);
    }
}
