/*
 * Opens an Insert boundary for restoring relative hints, owned by Family with no id, titled with
 * RH and described with RHR. UpdateCommand swaps in the count-based RHRC description.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.RelativeHints
{
    public class CommandRestoreRelativeHint : CommandBoundary, IRelativeHintsCommand, ICommandBoundary, System.IDisposable
    {
        internal CommandRestoreRelativeHint() :
            base(null, CommandManager.Current, CommandOwner.Family, null, CommandOperationType.Insert, false)
        {
            CommandCreatorHelper.SetTitleAndDescription(this,
                CommandCreatorHelper.ToTemplateNode("RH"),
                CommandCreatorHelper.ToTemplateNode("RHR"));
        }

        /// <summary>
        /// Example: a count of 2 replaces the description with RHRC filled with 2, and the title is
        /// left unchanged.
        /// </summary>
        public void UpdateCommand(int count)
        {
            CommandCreatorHelper.SetDescription(this,
                CommandCreatorHelper.ToTemplateNode("RHRC", count));
        }
    }
}
