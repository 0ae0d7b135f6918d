namespace FTM.Shared.Commands
{
    /// <summary>
    /// A command that does its own work: DoExecute makes the change, DoUnexecute reverses it. Run it
    /// through CommandManager.Execute so it becomes an undo step (or a part of the open boundary).
    /// </summary>
    public abstract class FTMCommand
    {
        protected FTMCommand()
        {
        }

        protected FTMCommand(string name)
        {
            Name = name;
        }

        /// <summary>The text shown for the step in the undo list.</summary>
        public string Name { get; set; }

        /// <summary>What the UI must refresh after the command was executed (or redone).</summary>
        public virtual EventsToFire EventsToFireAfterExecute => EventsToFire.None;

        /// <summary>What the UI must refresh after the command was undone.</summary>
        public virtual EventsToFire EventsToFireAfterUnexecute => EventsToFire.None;

        protected abstract void DoExecute();

        protected abstract void DoUnexecute();

        /// <summary>Runs the change when the command is first recorded on a boundary; a command that records a change already made skips it.</summary>
        protected internal virtual void DoFirstExecute() => DoExecute();

        internal void Execute() => DoExecute();

        internal void Unexecute() => DoUnexecute();

        public override string ToString() => Name ?? GetType().Name;
    }
}
