using FTM.Shared.AlbumWalk.Interfaces;

namespace FTM.Shared.AlbumWalk.SerializationModels
{
    /// <summary>An album of tap stories, filled from the album node's stored properties.</summary>
    public class AWTapAlbum : IAWTapAlbum
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
    }
}
