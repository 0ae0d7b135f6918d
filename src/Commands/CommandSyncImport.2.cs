/*
 * Creates a modify-type boundary command with no owner or owner id on the current manager, titled
 * and described from two fixed template keys.
 */
using FTM.Shared.Commands;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;

namespace FTM.Data.Commands
{
    public class CommandSyncImport : CommandBoundary
    {
        public CommandSyncImport() :
            base(null, CommandManager.Current, CommandOwner.None, null, CommandOperationType.Modify)
        {
            CommandCreatorHelper.SetTitleAndDescription(this, CommandCreatorHelper.ToTemplateNode("BSC"), CommandCreatorHelper.ToTemplateNode("BSA"));
        }
    }
}
