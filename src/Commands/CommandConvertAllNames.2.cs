/*
 * Creates a modify-type boundary command with no owner on the current command manager, using one
 * template key for both its title and its description.
 */
using FTM.Shared.Commands;
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.Commands.CommandCreators;

namespace FTM.Data.Commands
{
    public class CommandConvertAllNames : CommandBoundary
    {
        public CommandConvertAllNames() :
            base(null, CommandManager.Current, CommandOwner.None, null, CommandOperationType.Modify)
        {
            CommandCreatorHelper.SetTitleAndDescription(this,CommandCreatorHelper.ToTemplateNode("BCN"), CommandCreatorHelper.ToTemplateNode("BCN"));
        }
    }
}
