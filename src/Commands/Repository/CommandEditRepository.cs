/*
 * Marks repository editing as a boundary on the current command manager; owner, owner ID and
 * operation type pass through unchanged.
 */
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Repository
{
    public class CommandEditRepository : CommandBoundary, IRepositoryCommand
    {
        #region Constructors

        internal CommandEditRepository(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: commandType)
        {
        }

        #endregion
    }
}
