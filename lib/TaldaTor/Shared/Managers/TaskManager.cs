using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>The research tasks of an owner or of the whole tree.</summary>
    public abstract class TaskManager : Manager2<TaskID, ITask, TaskData>
    {
        protected TaskManager(MyCache<ITask> cache) : base(cache)
        {
        }
    }
}
