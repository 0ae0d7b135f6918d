/*
 * Creates a repository-owned edit boundary on the current command manager, taking its title and
 * its description from the same template key.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;
using FTM.Shared.CommandsDescription;

namespace FTM.Data.Commands
{
    public class CommandConvertAllNames : CommandBoundary
    {
        public CommandConvertAllNames()
            : base(manager: CommandManager.Current, owner: CommandOwner.Repository, commandType: CommandOperationType.Edit)
        {
            CommandCreatorHelper.SetTitleAndDescription(this, CommandCreatorHelper.ToTemplateNode("BCN"),
                                                        CommandCreatorHelper.ToTemplateNode("BCN"));
        }
    }
}
