using System;

namespace FTM.Shared.Commands
{
    /// <summary>An open undo step: dispose to close it, Cancel to drop it.</summary>
    public interface ICommandBoundary : IDisposable
    {
        string Title { get; set; }
        string Description { get; set; }
        void Cancel();
    }
}
