/*
 * Repository replace boundary on the current command manager; it takes no operation type and
 * always uses Replace.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Repository
{
    public class CommandReplaceRepository : CommandBoundary, IRepositoryCommand
    {
        #region Constructors

        internal CommandReplaceRepository(CommandOwner? owner, int? ownerId)
            : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: CommandOperationType.Replace)
        {
        }

        #endregion
    }
}
