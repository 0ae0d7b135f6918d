namespace TaldaTor.Shared.Interfaces
{
    /// <summary>An object that owns citations.</summary>
    public interface ICitationContainer
    {
        CitationManager Citations { get; }
    }
}
