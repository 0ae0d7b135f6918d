namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Resolves the paths of a media file (no member is called by this library yet).</summary>
    public interface IMediaPathService
    {
    }
}
