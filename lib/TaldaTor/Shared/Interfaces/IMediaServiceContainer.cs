namespace TaldaTor.Shared.Interfaces
{
    /// <summary>A media item (or media record) that offers its file services; each may be null when not supported.</summary>
    public interface IMediaServiceContainer
    {
        IMediaHashService GetHashService();
        IMediaPathService GetPathService();
    }
}
