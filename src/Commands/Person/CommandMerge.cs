/*
 * Opens a command boundary for a merge and holds a description-behavior scope set to
 * IgnoreAllCommands for as long as the command lives. The scope is created in the constructor and
 * disposed in OnDisposed, so disposing the command ends it.
 */
using FTM.Data.CommandDescription;
using FTM.Data.Commands.Merge;
using FTM.Shared.Commands;

namespace FTM.Data.Commands.Person
{
    public class CommandMerge : CommandBoundary, IMergeCommand, System.IDisposable
    {
        private CommandDescriptionBehaviorScope _commandDescBehaviorScope;

        internal CommandMerge(CommandOwner? owner, int? ownerId, CommandOperationType? commandType) :
            base(null, CommandManager.Current, owner, ownerId, commandType, true)
        {
            _commandDescBehaviorScope = new CommandDescriptionBehaviorScope(CommandDescriptionBehavior.IgnoreAllCommands);
        }

        /// <summary>
        /// Disposes the scope and clears the field, so a repeated call finds null and does nothing.
        /// </summary>
        protected override void OnDisposed()
        {
            _commandDescBehaviorScope?.Dispose();
            _commandDescBehaviorScope = null;
        }
    }
}
