#region Using directives

using System;

using TaldaTor.Shared.Interfaces;
#endregion

namespace FTM.Data.Commands.Tasks
{

    /// <summary>
    /// Command that creates a task; it is IDisposable, so dispose it once the creation is finished.
    /// </summary>
    public interface ITaskCreateCommand : ITaskCommand, IDisposable
    {
        /// <summary>
        /// Updates the specified person.
        /// </summary>
        /// <param name="person">The person.</param>
        void Update(IPerson person);

        void Update(ITask task);
    }
}
