/*
 * Repository command fixed to the manipulate operation type, with the caller's owner and owner id.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Repository
{
    public class CommandReplaceRepository : CommandBoundary, IRepositoryCommand
    {
        internal CommandReplaceRepository(CommandOwner? owner, int? ownerId) :
            base(null, CommandManager.Current, owner, ownerId, CommandOperationType.Manipulate)
        {

        }
    }
}
