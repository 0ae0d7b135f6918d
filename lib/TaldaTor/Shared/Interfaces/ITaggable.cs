namespace TaldaTor.Shared.Interfaces
{
    /// <summary>An object that owns tags.</summary>
    public interface ITaggable
    {
        TagManager Tags { get; }
    }
}
