/*
 * Declares a person-merge command boundary recorded in history. After the merge it is retitled
 * through one of two UpdateCommand overloads, and either overload marks it as updated.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Data.Commands.Merge;
using FTM.Shared.Commands;
using FTM.Shared.Data;

namespace FTM.Data.Commands.Person
{
    public class CommandMergePerson : CommandBoundary, IMergeCommandPostUpdate, IMergeCommandPostUpdateTitle
    {
        public bool IsUpdated { get; private set; }
        internal CommandMergePerson(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(null, CommandManager.Current, owner, ownerId, commandType, historyEnable: true,
                  isTransactable: false)
        {
        }

        /// <summary>
        /// The target person becomes the owner ID and the title. Both names go into the description
        /// template, target first and merge person second.
        /// </summary>
        public void UpdateCommand(int? targetPersonId, string targetPersonName, string mergePersonName)
        {
            OwnerId = targetPersonId;
            this.SetTitleAndDescription(targetPersonName.ToOwnerNode(), "PM".ToTemplateNode(targetPersonName, mergePersonName));
            IsUpdated = true;
        }

        public void CancelCommand()
        {
            Cancel();
        }

        /// <summary>
        /// This overload replaces only the title and leaves the owner ID and the description
        /// unchanged.
        /// </summary>
        public void UpdateCommand(string title)
        {
            this.SetTitle(title.ToOwnerNode());
            IsUpdated = true;
        }
    }
}
