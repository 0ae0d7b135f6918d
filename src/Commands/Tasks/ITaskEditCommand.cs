#region Using directives

using System;

using TaldaTor.Shared.Interfaces;
#endregion

namespace FTM.Data.Commands.Tasks
{
    /// <summary>
    /// Interface for tasks edit command. Handles updating and editing task.
    /// </summary>
    public interface ITaskEditCommand : ITaskCommand, IDisposable
    {
        /// <summary>
        /// Updates for person.
        /// </summary>
        /// <param name="person">The person.</param>
        void Update(IPerson person);

        /// <summary>
        /// Updates the specified task.
        /// </summary>
        /// <param name="task">The task.</param>
        void Update(ITask task);
    }
}
