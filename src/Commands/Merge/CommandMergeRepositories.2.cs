/*
 * Merge command that forwards the given owner, owner id and operation type to the boundary base on
 * the current manager.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Merge
{
    public class CommandMergeRepositories : CommandBoundary, IMergeCommand
    {
        internal CommandMergeRepositories(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, owner, ownerId, commandType)
        {

        }
    }
}
