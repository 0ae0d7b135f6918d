/*
 * Opens a command boundary for removing a photo. It nests the same SetPhotoMacroCommand as photo
 * editing but takes the operation type from the caller.
 */
using TaldaTor.Shared.Interfaces;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Person
{
    public class CommandRemovePhoto : CommandBoundary, IPersonCommand, System.IDisposable
    {
        internal CommandRemovePhoto(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, false, true, true, owner, ownerId, commandType, new SetPhotoMacroCommand(string.Empty, true))
        {
        }
    }
}
