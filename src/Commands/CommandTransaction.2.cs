/*
 * Creates a manipulate-type boundary command with no owner on the current manager, using one
 * template key as both title and description. A static factory returns a new instance typed as
 * ICommandBoundary.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;
using FTM.Shared;

namespace FTM.Data.Commands
{
    public class CommandTransaction : CommandBoundary
    {
        public CommandTransaction()
            : base(null, CommandManager.Current, CommandOwner.None, null, CommandOperationType.Manipulate)
        {
            CommandCreatorHelper.SetTitleAndDescription(this, CommandCreatorHelper.ToTemplateNode("BTRN"), CommandCreatorHelper.ToTemplateNode("BTRN"));
        }

        public static ICommandBoundary FactoryMethod()
        {
            return new CommandTransaction();
        }
    }
}
