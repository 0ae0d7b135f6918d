/*
 * Builds the undo boundary for editing a person's photo, which always records an Update and nests
 * a SetPhotoMacroCommand. That macro raises ImageChanged and PhotoHIdChanged after both execute
 * and undo, so the same notifications go out in either direction.
 */
using TaldaTor.Shared.Interfaces;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Person
{
    public class CommandEditPhoto : CommandBoundary, IPersonCommand, System.IDisposable
    {
        /// <summary>
        /// The operation type is fixed to Update here, while the remove-photo boundary takes it
        /// from its caller.
        /// </summary>
        internal CommandEditPhoto(CommandOwner? owner, int? ownerId) :
            base(null, CommandManager.Current, false, true, true, owner, ownerId, CommandOperationType.Update,
                new SetPhotoMacroCommand(string.Empty, true))
        {
        }
    }

    public class SetPhotoMacroCommand : MacroCommand
    {
        public SetPhotoMacroCommand(string name, bool isHistoryCommand = false) : base(name, isHistoryCommand)
        {
        }

        public override EventsToFire EventsToFireAfterExecute
        {
            get { return EventsToFire.ImageChanged | EventsToFire.PhotoHIdChanged; }
        }

        public override EventsToFire EventsToFireAfterUnexecute
        {
            get { return EventsToFire.ImageChanged | EventsToFire.PhotoHIdChanged; }
        }
    }
}
