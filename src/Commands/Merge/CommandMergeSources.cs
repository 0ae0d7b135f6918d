/*
 * Declares a source-merge command boundary on the current manager that is recorded in history and
 * not transactable.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Merge
{
    public class CommandMergeSources : CommandBoundary, IMergeCommand
    {
        internal CommandMergeSources(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(null, CommandManager.Current, owner, ownerId, commandType, historyEnable: true,
                  isTransactable: false)
        {
        }
    }
}
