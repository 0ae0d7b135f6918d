/*
 * Merge command that forwards owner, owner id and type to the boundary base, and supports a later
 * update step and cancellation through its post-update interface.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Merge
{
    public class CommandMergeRelationship : CommandBoundary, IMergeCommandPostUpdate
    {
        internal CommandMergeRelationship(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, owner, ownerId, commandType)
        {

        }

        public bool IsUpdated { get; private set; }        

        /// <summary>
        /// Only marks the command as updated; the id and names don't change its owner, title or
        /// description.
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
