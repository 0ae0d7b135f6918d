/*
 * Merge command passing its owner, owner id and operation type through to the boundary base on the
 * current manager.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Merge
{
    public class CommandMergeMedia : CommandBoundary, IMergeCommand
    {
        internal CommandMergeMedia(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, owner, ownerId, commandType)
        {

        }
    }
}
