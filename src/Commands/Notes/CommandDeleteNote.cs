/*
 * Opens a command boundary for deleting a note. It hands the current command manager and the
 * caller's owner, id and operation type to the base.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Notes
{
    public class CommandDeleteNote : CommandBoundary, INoteCommand, System.IDisposable
    {
        internal CommandDeleteNote(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, owner, ownerId, commandType, true)
        {
        }
    }
}
