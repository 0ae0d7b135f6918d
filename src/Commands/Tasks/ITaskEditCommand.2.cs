/*
 * Disposable task-edit command that can be updated with either a person or a task.
 */
using System;

namespace FTM.Data.Commands.Tasks
{
    using TaldaTor.Shared.Interfaces;

    public interface ITaskEditCommand : ITaskCommand, IDisposable
    {
        void Update(IPerson person);

        void Update(ITask task);
    }
}
