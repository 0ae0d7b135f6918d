namespace TaldaTor.Shared.Interfaces
{
    /// <summary>An object with a typed identifier.</summary>
    public interface IIdentifiable<T>
    {
        T ID { get; }
    }
}
