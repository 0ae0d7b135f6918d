/*
 * Declares a relationship-merge command boundary recorded in history. It can be cancelled, and it
 * can be flagged as updated.
 */
using FTM.Shared.Commands;
using FTM.Shared.Data;

namespace FTM.Data.Commands.Merge
{
    public class CommandMergeRelationship : CommandBoundary, IMergeCommandPostUpdate
    {
        internal CommandMergeRelationship(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(null, CommandManager.Current, owner, ownerId, commandType, historyEnable: true,
                  isTransactable: false)
        {
        }

        public bool IsUpdated { get; private set; }

        /// <summary>
        /// This only sets IsUpdated to true. The title, description and owner stay as the base set
        /// them.
        /// </summary>
        public void UpdateCommand(int? id, string targetPersonName, string mergePersonName)
        {
            IsUpdated = true;
        }

        public void CancelCommand()
        {
            Cancel();
        }
    }
}
