/*
 * Opens a command boundary for setting a preferred parent, handing the current manager and the
 * caller's owner, id and operation type to the base.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Relationship
{
    public class CommandSetPreferredParent : CommandBoundary, IRelationshipCommand, System.IDisposable
    {
        internal CommandSetPreferredParent(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, owner, ownerId, commandType, true)
        {
        }
    }
}
