/*
 * Merge command that hands the caller's owner, owner id and operation type, plus the current
 * command manager, to the boundary base.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Merge
{
    public class CommandMergeFactTypes : CommandBoundary, IMergeCommand
    {
        internal CommandMergeFactTypes(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, owner, ownerId, commandType)
        {
        }
    }
}
