namespace TaldaTor.Shared.Interfaces
{
    /// <summary>An object that owns tasks. (Its member Tasks (TaskManager) comes with the domain managers.)</summary>
    public interface ITaskContainer
    {
    }
}
