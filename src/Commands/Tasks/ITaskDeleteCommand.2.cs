/*
 * Disposable task-deletion command updated with a count together with either a person or a task.
 */
using System;

namespace FTM.Data.Commands.Tasks
{
    using TaldaTor.Shared.Interfaces;

    public interface ITaskDeleteCommand : ITaskCommand, IDisposable
    {
        void Update(int count, IPerson person);
        void Update(int count, ITask task);
    }
}
