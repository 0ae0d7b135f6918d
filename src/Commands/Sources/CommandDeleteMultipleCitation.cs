/*
 * Source command with the delete operation type, an owner but no owner id, on the current manager.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Sources
{
    public class CommandDeleteMultipleCitation : CommandBoundary, ISourceCommand
    {
        internal CommandDeleteMultipleCitation(CommandOwner? owner) :
            base(null, CommandManager.Current, owner, null, CommandOperationType.Delete)
        {

        }
    }
}
