/*
 * Opens an Update boundary for marking relative hints done, owned by Family with no id, titled
 * with the RH template and described with RHMD; the description is set only in the constructor.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.RelativeHints
{
    public class CommandMarkHintDone : CommandBoundary, IRelativeHintsCommand, ICommandBoundary, System.IDisposable
    {
        internal CommandMarkHintDone() :
            base(null, CommandManager.Current, CommandOwner.Family, null, CommandOperationType.Update, false)
        {
            CommandCreatorHelper.SetTitleAndDescription(this,
                CommandCreatorHelper.ToTemplateNode("RH"),
                CommandCreatorHelper.ToTemplateNode("RHMD"));
        }

        public void UpdateCommand(int count)
        {
        }
    }
}
