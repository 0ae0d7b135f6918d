namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Further person queries.</summary>
    public interface IPerson2
    {
        bool HasPlaces { get; }
    }
}
