/*
 * Holds three person-related command types: a merge boundary that applies a description behavior
 * scope while it lives, a photo-edit boundary wrapping a history macro command, and that macro
 * command, which raises the same person and person-media change events after execute and after
 * undo.
 */
using FTM.Data.CommandDescription;
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.Commands.Merge;
using FTM.Shared.Commands;
using IMedia = TaldaTor.Shared.Interfaces.IMedia;

namespace FTM.Data.Commands.Person
{
    public class CommandMerge : CommandBoundary, IMergeCommand
    {
        private CommandDescriptionBehaviorScope _commandDescBehaviorScope;
        internal CommandMerge(CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : base(null, CommandManager.Current, owner, ownerId, commandType, true)
        {
            // The IgnoreAllCommands scope stays open from construction until OnDisposed, so that
            // description behavior covers the whole life of the merge.
            _commandDescBehaviorScope = new CommandDescriptionBehaviorScope(CommandDescriptionBehavior.IgnoreAllCommands);
        }

        protected override void OnDisposed()
        {
            _commandDescBehaviorScope?.Dispose();
            // Clearing the field makes a second OnDisposed call a no-op.
            _commandDescBehaviorScope = null;
        }
    }

    public class CommandEditPhoto : CommandBoundary, IPersonCommand
    {
        internal CommandEditPhoto(CommandOwner? owner, int? ownerId)
           : base(null, CommandManager.Current, false, true, true, owner, ownerId, CommandOperationType.Change, new SetPhotoMacroCommand(string.Empty, true)) { }
    }

    public class SetPhotoMacroCommand : MacroCommand
    {
        public SetPhotoMacroCommand(string name, bool isHistoryCommand = false) : base(name, isHistoryCommand) { }

        public override EventsToFire EventsToFireAfterExecute => EventsToFire.ChangedPerson | EventsToFire.ChangedPersonMedia;

        public override EventsToFire EventsToFireAfterUnexecute => EventsToFire.ChangedPerson | EventsToFire.ChangedPersonMedia;
    }
}
