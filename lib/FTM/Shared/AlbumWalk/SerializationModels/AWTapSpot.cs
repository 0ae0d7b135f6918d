/*
 * JSON form of a spot on the story image, exposing its metadata to callers through the read-only
 * interface.
 */
using FTM.Shared.AlbumWalk.Interfaces;

namespace FTM.Shared.AlbumWalk.SerializationModels
{
    public class AWTapSpot : IAWTapSpot
    {
        public string Id { get; set; }
        public string Center { get; set; }
        public double Radius { get; set; }
        public AWTapSpotMetadata Metadata { get; set; } = new AWTapSpotMetadata();

        IAWTapSpotMetadata IAWTapSpot.Metadata => Metadata;
    }
}
