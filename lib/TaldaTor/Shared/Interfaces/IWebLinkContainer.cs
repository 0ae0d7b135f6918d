namespace TaldaTor.Shared.Interfaces
{
    /// <summary>An object that owns web links.</summary>
    public interface IWebLinkContainer
    {
        WebLinkManager WebLinks { get; }
    }
}
