/*
 * Forwards owner, owner id and operation type, with the current command manager, to the boundary
 * base, tagged as a merge command.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Merge
{
    public class CommandMergeDuplicateFacts : CommandBoundary, IMergeCommand
    {
        internal CommandMergeDuplicateFacts(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, owner, ownerId, commandType)
        {
        }
    }
}
