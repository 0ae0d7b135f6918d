namespace TaldaTor.Shared.Interfaces
{
    /// <summary>An object that owns tasks.</summary>
    public interface ITaskContainer
    {
        TaskManager Tasks { get; }
    }
}
