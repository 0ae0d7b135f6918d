/*
 * Boundary command for a fact Change with no owner id, titled with the FT template and described
 * by a template chosen from the count: a count above one, say 3, uses FDCM carrying 3, while 1 or
 * less uses FDC.
 */
using FTM.Shared.Commands;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.Properties;

namespace FTM.Data.Commands.Fact
{
    public class CommandChangeFacts : CommandBoundary, IChangeFactCommand
    {
        internal CommandChangeFacts(int count)
            : base(null, CommandManager.Current, CommandOwner.Fact, null, CommandOperationType.Change, true)
        {
            CommandCreatorHelper.SetTitleAndDescription(
                this,
                CommandCreatorHelper.ToTemplateNode("FT"),
                count > 1 ? CommandCreatorHelper.ToTemplateNode("FDCM", count) : CommandCreatorHelper.ToTemplateNode("FDC"));
        }
    }
}
