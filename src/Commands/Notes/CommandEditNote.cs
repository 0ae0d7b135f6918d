/*
 * Opens a command boundary for editing a note. It hands the current command manager and the
 * caller's owner, id and operation type to the base.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Notes
{
    public class CommandEditNote : CommandBoundary, INoteCommand, System.IDisposable
    {
        internal CommandEditNote(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, owner, ownerId, commandType, true)
        {
        }
    }
}
