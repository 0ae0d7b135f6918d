using System.Threading.Tasks;

namespace TaldaTor.Shared
{
    public static class TaskExtensions
    {
        /// <summary>Marks a failure of the task as observed (so it is not rethrown as unobserved) and returns the task.</summary>
        public static T IgnoreExceptions<T>(this T task) where T : Task
        {
            task?.ContinueWith(t => { var _ = t.Exception; },
                TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously);
            return task;
        }
    }
}
