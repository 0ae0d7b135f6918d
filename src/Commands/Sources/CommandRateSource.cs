/*
 * Source command forwarding owner, owner id and operation type to the boundary base on the current
 * manager.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Sources
{
    public class CommandRateSource : CommandBoundary, ISourceCommand
    {
        internal CommandRateSource(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, owner, ownerId, commandType)
        {

        }
    }
}
