namespace TaldaTor.Shared.Interfaces
{
    /// <summary>An object whose identifier is also available as an integral value.</summary>
    public interface IIntegralIdentifiable<T>
    {
        T IDIntegral { get; }
    }
}
