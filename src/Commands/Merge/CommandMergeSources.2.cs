/*
 * Merge command handing owner, owner id and operation type, along with the current command
 * manager, to the boundary base.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Merge
{
    public class CommandMergeSources : CommandBoundary, IMergeCommand
    {
        internal CommandMergeSources(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, owner, ownerId, commandType)
        {

        }
    }
}
