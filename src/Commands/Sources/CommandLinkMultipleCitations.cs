/*
 * Source command of modify type with an owner and no owner id, on the current command manager.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Sources
{
    public class CommandLinkMultipleCitations : CommandBoundary, ISourceCommand
    {
        internal CommandLinkMultipleCitations(CommandOwner? owner) :
            base(null, CommandManager.Current, owner, null, CommandOperationType.Modify)
        {

        }
    }
}
