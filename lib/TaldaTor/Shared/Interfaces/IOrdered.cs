namespace TaldaTor.Shared.Interfaces
{
    /// <summary>An item with a position among its siblings.</summary>
    public interface IOrdered
    {
        int Order { get; set; }
    }
}
