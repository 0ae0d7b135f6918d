namespace TaldaTor.Shared.Interfaces
{
    /// <summary>An object that owns media.</summary>
    public interface IMediaContainer
    {
        MediaManager Media { get; }
    }
}
