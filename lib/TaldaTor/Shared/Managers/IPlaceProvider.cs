namespace TaldaTor.Shared
{
    /// <summary>What the storage of a tree tells a <see cref="PlaceManager"/> about its places without building place objects.</summary>
    public interface IPlaceProvider
    {
        /// <summary>The number of stored places.</summary>
        int Count { get; }
    }
}
