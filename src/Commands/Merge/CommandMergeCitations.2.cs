/*
 * A merge command that forwards owner, owner id and operation type to the boundary base on the
 * current manager.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Merge
{
    public class CommandMergeCitations : CommandBoundary, IMergeCommand
    {
        internal CommandMergeCitations(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, owner, ownerId, commandType)
        {

        }
    }
}
