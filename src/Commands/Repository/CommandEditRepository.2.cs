/*
 * Repository command passing the caller's owner, owner id and operation type through to the
 * boundary base on the current manager.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Repository
{
    public class CommandEditRepository : CommandBoundary, IRepositoryCommand
    {
        internal CommandEditRepository(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, owner, ownerId, commandType)
        {

        }
    }
}
