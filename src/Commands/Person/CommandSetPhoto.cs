/*
 * Declares a person-photo command boundary built through the longer base constructor. It passes a
 * new SetPhotoMacroCommand with an empty name, marked as a history command.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Person
{
    public class CommandSetPhoto : CommandBoundary, IPersonCommand
    {
        internal CommandSetPhoto(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(
                null, CommandManager.Current, false, true, true, owner, ownerId, commandType,
                new SetPhotoMacroCommand(string.Empty, isHistoryCommand: true))
        {
        }
    }
}
