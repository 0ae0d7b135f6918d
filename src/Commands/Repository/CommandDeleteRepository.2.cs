/*
 * Repository command that forwards owner, owner id and operation type, with the current manager,
 * to the boundary base.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Repository
{
    public class CommandDeleteRepository : CommandBoundary, IRepositoryCommand
    {
        internal CommandDeleteRepository(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, owner, ownerId, commandType)
        {

        }
    }
}
