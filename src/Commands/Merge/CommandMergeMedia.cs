/*
 * Declares a media-merge command boundary on the current manager that is recorded in history and
 * not transactable.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Merge
{
    public class CommandMergeMedia : CommandBoundary, IMergeCommand
    {
        internal CommandMergeMedia(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(null, CommandManager.Current, owner, ownerId, commandType, historyEnable: true,
                  isTransactable: false)
        {
        }       
    }
}
