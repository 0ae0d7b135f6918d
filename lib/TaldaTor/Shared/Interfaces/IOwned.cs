namespace TaldaTor.Shared.Interfaces
{
    /// <summary>An object that belongs to another (a fact to its person or relationship, a note or media link to its holder).</summary>
    public interface IOwned
    {
        object Owner { get; }
    }
}
