using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;
using FTM.Shared.CommandsDescription;

namespace FTM.Data.Commands
{
    /// <summary>
    /// Container for commands representing global people synchronization operation.
    /// The command object itself does no actual work.
    /// </summary>
    public class CommandSyncImport : CommandBoundary
    {
        public CommandSyncImport()
            : base(manager: CommandManager.Current, owner: CommandOwner.Repository, commandType: CommandOperationType.Edit)
        {
            // The title and the description use different templates, and neither takes any
            // arguments.
            CommandCreatorHelper.SetTitleAndDescription(this, CommandCreatorHelper.ToTemplateNode("BSC"),
                                                        CommandCreatorHelper.ToTemplateNode("BSA"));
        }
    }
}
