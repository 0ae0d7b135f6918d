namespace FTM.Shared.AlbumWalk.Interfaces
{
    /// <summary>An album of tap stories.</summary>
    public interface IAWTapAlbum
    {
        string Id { get; }
        string Title { get; }
        string Description { get; }
    }
}
