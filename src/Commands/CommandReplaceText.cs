/*
 * Creates a repository-owned edit boundary on the current command manager; the description
 * template takes the given name as its one argument, and the title template takes none.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;
using FTM.Shared.CommandsDescription;

namespace FTM.Data.Commands
{
    public class CommandReplaceText : CommandBoundary
    {
        public CommandReplaceText(string name)
            : base(manager: CommandManager.Current, owner: CommandOwner.Repository, commandType: CommandOperationType.Edit)
        {
            CommandCreatorHelper.SetTitleAndDescription(this, CommandCreatorHelper.ToTemplateNode("BFR"), CommandCreatorHelper.ToTemplateNode("BRW", name));
        }
    }
}
