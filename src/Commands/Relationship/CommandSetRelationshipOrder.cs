/*
 * Opens an Update boundary for reordering relationships and exposes the base Cancel through
 * CancelCommand so a caller can abandon it.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Relationship
{
    public class CommandSetRelationshipOrder : CommandBoundary, IRelationshipCommand, System.IDisposable
    {
        internal CommandSetRelationshipOrder(CommandOwner? owner, int? ownerId) :
            base(null, CommandManager.Current, owner, ownerId, CommandOperationType.Update, true)
        {
        }

        public void CancelCommand()
        {
            Cancel();
        }
    }
}
