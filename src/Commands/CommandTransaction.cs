/*
 * A utility command boundary owned by the data layer and tied to the current command manager, with
 * its title and description taken from one template node.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;

namespace FTM.Data.Commands
{
    using static CommandCreators.CommandCreatorHelper;

    public class CommandTransaction: CommandBoundary
    {
        public CommandTransaction(): 
            base(null, CommandManager.Current, CommandOwner.Data, null, CommandOperationType.Utility, true, false)
        {
            SetTitleAndDescription(this, ToTemplateNode("BTRN"), ToTemplateNode("BTRN"));
        }

        /// <summary>
        /// Each call returns a new, separate boundary.
        /// </summary>
        public static ICommandBoundary FactoryMethod()
        {
            return new CommandTransaction();
        }
    }
}
