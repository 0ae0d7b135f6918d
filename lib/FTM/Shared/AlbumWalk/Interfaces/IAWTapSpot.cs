namespace FTM.Shared.AlbumWalk.Interfaces
{
    /// <summary>A round spot on the story image.</summary>
    public interface IAWTapSpot
    {
        string Id { get; }
        /// <summary>The centre as stored in the story ("x,y").</summary>
        string Center { get; }
        double Radius { get; }
        IAWTapSpotMetadata Metadata { get; }
    }
}
