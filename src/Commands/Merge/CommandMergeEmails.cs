/*
 * Declares an email-merge command boundary recorded in history. For its whole life it holds a
 * description-behavior scope set to ignore all commands. Its description is set from the merged
 * count through UpdateCommand.
 */
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Merge
{
    public class CommandMergeEmails : CommandBoundary, IMergeCommand
    {
        private CommandDescriptionBehaviorScope _commandDescBehaviorScope;

        internal CommandMergeEmails(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(null, CommandManager.Current, owner, ownerId, commandType, historyEnable: true,
                  isTransactable: false)
        {
            // The scope opens at construction and stays open until OnDisposed runs.
            _commandDescBehaviorScope = new CommandDescriptionBehaviorScope(CommandDescriptionBehavior.IgnoreAllCommands);
        }

        protected override void OnDisposed()
        {
            // Nulling the field after disposing it means a second OnDisposed call does nothing.
            _commandDescBehaviorScope?.Dispose();
            _commandDescBehaviorScope = null;
        }

        public void UpdateCommand(int emailsMerged)
        {
            this.SetTitleAndDescription("BM".ToTemplateNode(), "BME".ToTemplateNode(emailsMerged));
        }
    }
}
