using System.Collections.Generic;
using System.Linq;

namespace FTM.Shared.Commands
{
    /// <summary>
    /// One undo step made of several recorded steps: execute runs them in order, undo reverses them
    /// newest first. A closing CommandBoundary keeps its recorded steps in one of these.
    /// </summary>
    public class MacroCommand : FTMCommand
    {
        private readonly List<FTMCommand> _commands = new List<FTMCommand>();

        public MacroCommand(string name, bool isHistoryCommand) : base(name)
        {
            IsHistoryCommand = isHistoryCommand;
        }

        /// <summary>Whether the step goes into the tree's change history.</summary>
        public bool IsHistoryCommand { get; }

        /// <summary>Hidden steps are undone and redone like others but not listed by name.</summary>
        public bool IsHidden { get; set; }

        /// <summary>A free text shown with the step (the boundary's Description).</summary>
        public string Description { get; set; }

        public IReadOnlyList<FTMCommand> Commands => _commands;

        /// <summary>The refresh requests of the recorded steps together.</summary>
        public override EventsToFire EventsToFireAfterExecute =>
            _commands.Aggregate(EventsToFire.None, (e, c) => e | c.EventsToFireAfterExecute);

        public override EventsToFire EventsToFireAfterUnexecute =>
            _commands.Aggregate(EventsToFire.None, (e, c) => e | c.EventsToFireAfterUnexecute);

        /// <summary>Records a step whose change has already been made.</summary>
        public void Add(FTMCommand command) => _commands.Add(command);

        internal void Clear() => _commands.Clear();

        protected override void DoExecute()
        {
            foreach (var command in _commands)
            {
                command.Execute();
            }
        }

        protected override void DoUnexecute()
        {
            for (int i = _commands.Count - 1; i >= 0; i--)
            {
                _commands[i].Unexecute();
            }
        }
    }
}
