/*
 * Declares a web-merge command boundary recorded in history. It can be cancelled, and it is
 * retitled after the merge through UpdateCommand.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Shared.Commands;
using FTM.Shared.Data;

namespace FTM.Data.Commands.Merge
{
    public class CommandWebMerge : CommandBoundary, IMergeCommandPostUpdate
    {
        public bool IsUpdated { get; private set; }
        internal CommandWebMerge(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(null, CommandManager.Current, owner, ownerId, commandType, historyEnable: true,
                  isTransactable: false)
        {
        }

        public void CancelCommand()
        {
            Cancel();
        }

        /// <summary>
        /// The target person becomes the owner ID and the title node, and IsUpdated records that
        /// this happened. The merge person's name is not put into the description.
        /// </summary>
        public void UpdateCommand(int? targetPersonId, string targetPersonName, string mergePersonName)
        {
            OwnerId = targetPersonId;            
            this.SetTitleAndDescription(targetPersonName.ToOwnerNode(), "BWM".ToTemplateNode());
            IsUpdated = true;
        }
    }
}
