namespace FTM.Shared.Commands
{
    /// <summary>The undo step of adding or deleting a person's sticky note; executing or undoing it changes the person's notes.</summary>
    public class StickyNoteMacroCommand : MacroCommand
    {
        public StickyNoteMacroCommand(string name, bool isHistoryCommand) : base(name, isHistoryCommand)
        {
        }

        public override EventsToFire EventsToFireAfterExecute => base.EventsToFireAfterExecute | EventsToFire.ChangedPerson;

        public override EventsToFire EventsToFireAfterUnexecute => base.EventsToFireAfterUnexecute | EventsToFire.ChangedPerson;
    }
}
