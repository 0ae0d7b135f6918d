/*
 * Opens a command boundary for the set-yourself-person action, handing the current manager and the
 * caller's owner, id and operation type to the base.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Person
{
    public class CommandSetYourselfPerson : CommandBoundary, IPersonCommand, System.IDisposable
    {
        internal CommandSetYourselfPerson(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, owner, ownerId, commandType, true)
        {
        }
    }
}
