/*
 * Creates a modify-type boundary command with no owner on the current manager. Its description
 * template takes the find and replace strings, while its title template takes no arguments.
 */
using FTM.Shared.Commands;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;

namespace FTM.Data.Commands
{
    public class CommandReplaceAllText : CommandBoundary
    {
        public CommandReplaceAllText(string find, string replace) :
            base(null, CommandManager.Current, CommandOwner.None, null, CommandOperationType.Modify)
        {
            CommandCreatorHelper.SetTitleAndDescription(this, CommandCreatorHelper.ToTemplateNode("BRA"), CommandCreatorHelper.ToTemplateNode("BRAON", find, replace));
        }
    }
}
