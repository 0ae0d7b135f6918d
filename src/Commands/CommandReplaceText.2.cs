/*
 * Creates a modify-type boundary command with no owner on the current manager; the given name
 * fills the description template, and the title template takes no arguments.
 */
using FTM.Shared.Commands;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;

namespace FTM.Data.Commands
{
    public class CommandReplaceText : CommandBoundary
    {
        public CommandReplaceText(string name) :
            base(null, CommandManager.Current, CommandOwner.None, null, CommandOperationType.Modify)
        {
            CommandCreatorHelper.SetTitleAndDescription(this, CommandCreatorHelper.ToTemplateNode("BFR"), CommandCreatorHelper.ToTemplateNode("BRW", name));
        }
    }
}
