/*
 * Relationship command fixed to the modify operation type on the current manager, exposing the
 * base Cancel through a public method.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Relationship
{
    public class CommandSetRelationshipOrder : CommandBoundary, IRelationshipCommand
    {
        internal CommandSetRelationshipOrder(CommandOwner? owner, int? ownerId) :
            base(null, CommandManager.Current, owner, ownerId, CommandOperationType.Modify)
        {

        }

        public void CancelCommand()
        {
            Cancel();
        }
    }
}
