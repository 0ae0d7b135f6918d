/*
 * Declares two note boundaries on the current command manager, one for setting privacy and one for
 * creating a note. Both pass owner, owner ID and operation type straight to the base and add no
 * behaviour; internal constructors keep creation inside this assembly.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Notes
{
    public class CommandSetNotePrivacy : CommandBoundary, INoteCommand
    {
        internal CommandSetNotePrivacy(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: commandType)
        {
        }
    }

    public class CommandCreateNote : CommandBoundary, INoteCommand
    {
        #region Constructors

        internal CommandCreateNote(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: commandType)
        {
        }

        #endregion
    }
}
