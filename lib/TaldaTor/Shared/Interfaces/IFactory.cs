namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Creates an object from its data.</summary>
    public interface IFactory<T, TData>
    {
        T Create(TData data);
    }
}
