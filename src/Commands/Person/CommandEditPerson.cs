/*
 * Declares a person-edit command boundary on the current manager that is recorded in history and,
 * unlike its sibling person commands, transactable.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Person
{
    public class CommandEditPerson : CommandBoundary, IPersonCommand
    {
        internal CommandEditPerson(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(name: null, manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType,
                   historyEnable: true, isTransactable: true)
        {
        }
    }
}
