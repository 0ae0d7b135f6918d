/*
 * Source command that passes owner, owner id and operation type, with the current manager, to the
 * boundary base.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Sources
{
    public class CommandReplaceSource : CommandBoundary, ISourceCommand
    {
        internal CommandReplaceSource(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, owner, ownerId, commandType)
        {

        }
    }
}
