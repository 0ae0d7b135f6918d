#region Using directives

using System;

using TaldaTor.Shared.Interfaces;
#endregion

namespace FTM.Data.Commands.Tasks
{
    /// <summary>
    /// Delete Task command interface
    /// </summary>
    public interface ITaskDeleteCommand : ITaskCommand, IDisposable
    {
        /// <summary>
        /// Updates the specified person.
        /// </summary>
        /// <param name="count">The count.</param>
        /// <param name="person">The person.</param>
        void Update(int count, IPerson person);

        /// <summary>
        /// Updates the specified task.
        /// </summary>
        /// <param name="count">The count.</param>
        /// <param name="task">The task.</param>
        void Update(int count, ITask task);
    }
}
