/*
 * Creates a repository-owned edit boundary on the current command manager whose description
 * template is filled with the find and replace strings.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;
using FTM.Shared.CommandsDescription;

namespace FTM.Data.Commands
{
    public class CommandReplaceAllText : CommandBoundary
    {
        public CommandReplaceAllText(string find, string replace)
            : base(manager: CommandManager.Current, owner: CommandOwner.Repository, commandType: CommandOperationType.Edit)
        {
            // The title template takes no arguments; only the description carries the find and
            // replace text.
            CommandCreatorHelper.SetTitleAndDescription(this, CommandCreatorHelper.ToTemplateNode("BRA"),
                                                        CommandCreatorHelper.ToTemplateNode("BRAON", find, replace));
        }
    }
}
