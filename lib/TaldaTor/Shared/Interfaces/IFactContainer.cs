namespace TaldaTor.Shared.Interfaces
{
    /// <summary>An object that owns facts. (Its member Facts (FactManager) comes with the domain managers.)</summary>
    public interface IFactContainer
    {
    }
}
