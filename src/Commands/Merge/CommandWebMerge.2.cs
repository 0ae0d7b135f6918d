/*
 * Merge command whose owner, title and description are set after construction by UpdateCommand,
 * and which exposes the base Cancel through a public method.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Merge
{
    public class CommandWebMerge : CommandBoundary, IMergeCommandPostUpdate
    {
        public bool IsUpdated { get; private set; }        

        internal CommandWebMerge(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, owner, ownerId, commandType)
        {

        }

        public void CancelCommand()
        {
            Cancel();
        }

        /// <summary>
        /// Sets the owner to the target person and the title to that person's name node; IsUpdated
        /// then stays true, since no member here resets it.
        /// </summary>
        public void UpdateCommand(int? targetPersonId, string targetPersonName, string mergePersonName)
        {
            OwnerId = targetPersonId;
            CommandCreatorHelper.SetTitleAndDescription(this, CommandCreatorHelper.ToOwnerNode(targetPersonName), CommandCreatorHelper.ToTemplateNode("BWM"));
            IsUpdated = true;
        }
    }
}
