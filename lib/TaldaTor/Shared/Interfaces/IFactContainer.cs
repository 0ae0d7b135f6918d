namespace TaldaTor.Shared.Interfaces
{
    /// <summary>An object that owns facts.</summary>
    public interface IFactContainer
    {
        FactManager Facts { get; }
    }
}
