/*
 * Declares a home-person command boundary on the current manager that is recorded in history and
 * not transactable.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Person
{
    public class CommandSetHomePerson : CommandBoundary, IPersonCommand
    {
        internal CommandSetHomePerson(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(name: null, manager: CommandManager.Current, owner: owner, ownerId, commandType, historyEnable: true,
                  isTransactable: false)
        {
        }
    }
}
