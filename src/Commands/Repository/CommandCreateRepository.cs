/*
 * Repository-creation boundary on the current command manager whose owner ID and text are set
 * after construction through UpdateCommand.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Repository
{
    public class CommandCreateRepository : CommandBoundary, IRepositoryCommandPostUpdate
    {
        #region Constructors

        internal CommandCreateRepository(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(manager: CommandManager.Current, owner: owner, ownerId: ownerId, commandType: commandType)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Overwrites the owner ID, even with null, and sets the title to the name and the
        /// description to a template carrying that name.
        /// </summary>
        public void UpdateCommand(int? id, string name)
        {
            OwnerId = id;

            CommandCreatorHelper.SetTitleAndDescription(this, name, CommandCreatorHelper.ToTemplateNode("RPCN", name));
        }

        #endregion
    }
}
