namespace TaldaTor.Shared.Interfaces
{
    /// <summary>An object that owns media. (Its member Media (MediaManager) comes with the domain managers.)</summary>
    public interface IMediaContainer
    {
    }
}
