/*
 * Opens a Delete boundary for relative hints, owned by Family with no id, titled with the RH
 * template and described with RHD. UpdateCommand swaps in the count-based RHDC description.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.RelativeHints
{
    public class CommandDeleteRelativeHint : CommandBoundary, IRelativeHintsCommand, ICommandBoundary, System.IDisposable
    {
        internal CommandDeleteRelativeHint() :
            base(null, CommandManager.Current, CommandOwner.Family, null, CommandOperationType.Delete, false)
        {
            CommandCreatorHelper.SetTitleAndDescription(this,
                CommandCreatorHelper.ToTemplateNode("RH"),
                CommandCreatorHelper.ToTemplateNode("RHD"));
        }

        /// <summary>
        /// Example: a count of 4 replaces the description with RHDC filled with 4, and the title is
        /// left as set.
        /// </summary>
        public void UpdateCommand(int count)
        {
            CommandCreatorHelper.SetDescription(this,
                CommandCreatorHelper.ToTemplateNode("RHDC", count));
        }
    }
}
