using System;

namespace FTM.Data.Commands
{
    /// <summary>Marks the commands of one family; a creator hands them out to be disposed when the change is done.</summary>
    public interface INoteCommand : IDisposable
    {
    }
}
