using System;
using FTM.Shared.Commands;

namespace FTM.Shared
{
    /// <summary>
    /// All-or-nothing block of changes: the changes recorded while it is open are reversed on Dispose
    /// unless Complete was called; completed, they join the open command (or form one undo step).
    /// </summary>
    public sealed class FtmTransactionScope : IDisposable
    {
        private readonly CommandBoundary _boundary = new CommandBoundary(null, CommandManager.Current, CommandOwner.None, null, CommandOperationType.None, false);
        private bool _completed;

        public void Complete() => _completed = true;

        public void Dispose()
        {
            if (!_completed)
            {
                _boundary.Cancel();
            }

            _boundary.Dispose();
        }
    }
}
