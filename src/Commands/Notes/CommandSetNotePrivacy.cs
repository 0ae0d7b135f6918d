/*
 * Note command that hands owner, owner id and operation type, with the current command manager, to
 * the boundary base.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Notes
{
    public class CommandSetNotePrivacy : CommandBoundary, INoteCommand
    {
        internal CommandSetNotePrivacy(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, owner, ownerId, commandType)
        {

        }
    }
}
