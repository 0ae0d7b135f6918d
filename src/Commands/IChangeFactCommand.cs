using System;

namespace FTM.Data.Commands
{
    /// <summary>Marks the commands that change several facts at once.</summary>
    public interface IChangeFactCommand : IDisposable
    {
    }
}
