using System;

namespace FTM.Data.Commands
{
    /// <summary>Marks the task commands.</summary>
    public interface ITaskCommand : IDisposable
    {
    }
}
