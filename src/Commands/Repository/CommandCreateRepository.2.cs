/*
 * Repository creation command whose owner id, title and description are filled in by UpdateCommand
 * after construction.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Repository
{
    public class CommandCreateRepository : CommandBoundary, IRepositoryCommandPostUpdate
    {
        internal CommandCreateRepository(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, owner, ownerId, commandType)
        {

        }

        public void UpdateCommand(int? id, string name)
        {
            OwnerId = id;
            // The raw name becomes the title and is also passed into the description template.
            CommandCreatorHelper.SetTitleAndDescription(this, name, CommandCreatorHelper.ToTemplateNode("RPCN", name));
        }
    }

  
}
