using System;
using System.Collections.Generic;

namespace FTM.Shared.Commands
{
    /// <summary>
    /// Keeps the undo and redo stacks and the boundaries that are open. A closed top-level boundary
    /// and a command run through Execute outside any boundary each become one undo step; inside an
    /// open boundary they become part of that boundary's step.
    /// </summary>
    public class CommandManager
    {
        private readonly Stack<FTMCommand> _undo = new Stack<FTMCommand>();
        private readonly Stack<FTMCommand> _redo = new Stack<FTMCommand>();
        private readonly List<CommandBoundary> _open = new List<CommandBoundary>();

        /// <summary>The manager commands bind to.</summary>
        public static CommandManager Current { get; set; } = new CommandManager();

        /// <summary>True while recorded steps are being replayed (undo, redo, or a boundary's cancel).</summary>
        public static bool Executing { get; private set; }

        /// <summary>While true, no <see cref="CommandDone"/> is raised.</summary>
        public bool DoNoSendNotification { get; set; }

        /// <summary>Raised when a command run through Execute throws; the exception is the data.</summary>
        public event EventHandler<EventArgs<Exception>> CommandFailed;

        /// <summary>Raised after a command ran or a top-level boundary closed, and after undo and redo, with what the UI must refresh.</summary>
        public event EventHandler<EventArgs<EventsToFire>> CommandDone;

        /// <summary>The innermost open boundary, or null; a change made now is recorded on it.</summary>
        public CommandBoundary CurrentBoundary => _open.Count == 0 ? null : _open[_open.Count - 1];

        public bool CanUndo => _undo.Count > 0;
        public bool CanRedo => _redo.Count > 0;

        /// <summary>The step Undo would reverse, or null.</summary>
        public FTMCommand UndoCommand => _undo.Count > 0 ? _undo.Peek() : null;


        /// <summary>
        /// Runs <paramref name="command"/>. If it throws, <see cref="CommandFailed"/> is raised (the
        /// exception is rethrown when nobody listens) and nothing is recorded.
        /// </summary>
        public void Execute(FTMCommand command)
        {
            try
            {
                command.DoFirstExecute();
            }
            catch (Exception ex)
            {
                var failed = CommandFailed;
                if (failed == null)
                {
                    throw;
                }

                failed(this, new EventArgs<Exception>(ex));
                return;
            }

            Record(command);
            Notify(command.EventsToFireAfterExecute);
        }

        /// <summary>Reverses the newest step and puts it on the redo stack.</summary>
        public void Undo()
        {
            CheckNoBoundaryOpen();
            if (_undo.Count == 0)
            {
                return;
            }

            var command = _undo.Pop();
            RunReplay(command.Unexecute);
            _redo.Push(command);
            Notify(command.EventsToFireAfterUnexecute);
        }

        /// <summary>Makes the newest undone step again.</summary>
        public void Redo()
        {
            CheckNoBoundaryOpen();
            if (_redo.Count == 0)
            {
                return;
            }

            var command = _redo.Pop();
            RunReplay(command.Execute);
            _undo.Push(command);
            Notify(command.EventsToFireAfterExecute);
        }

        /// <summary>Marks the current place in the undo history.</summary>
        public Bookmark GetBookmark() => new Bookmark(this, UndoCommand, _undo.Count);

        internal void Open(CommandBoundary boundary) => _open.Add(boundary);

        internal void Close(CommandBoundary boundary)
        {
            _open.Remove(boundary);
            if (boundary.IsCancelled)
            {
                return;
            }

            var outer = CurrentBoundary;
            if (outer != null)
            {
                if (boundary.Macro.Commands.Count > 0)
                {
                    outer.Macro.Add(boundary.Macro);
                }

                return;
            }

            if (boundary.IsUndoable && boundary.Macro.Commands.Count > 0)
            {
                _undo.Push(boundary.Macro);
                _redo.Clear();
            }

            Notify(boundary.Macro.EventsToFireAfterExecute);
        }

        internal static void RunReplay(Action action)
        {
            var executing = Executing;
            Executing = true;
            try
            {
                action();
            }
            finally
            {
                Executing = executing;
            }
        }

        private void Record(FTMCommand command)
        {
            var boundary = CurrentBoundary;
            if (boundary != null)
            {
                boundary.Macro.Add(command);
                return;
            }

            _undo.Push(command);
            _redo.Clear();
        }

        private void CheckNoBoundaryOpen()
        {
            if (_open.Count > 0)
            {
                throw new InvalidOperationException("A command is still open.");
            }
        }

        private void Notify(EventsToFire events)
        {
            if (!DoNoSendNotification)
            {
                CommandDone?.Invoke(this, new EventArgs<EventsToFire>(events));
            }
        }

        /// <summary>A place in the undo history, taken with GetBookmark.</summary>
        public sealed class Bookmark
        {
            private readonly CommandManager _manager;
            private readonly FTMCommand _top;
            private readonly int _count;

            internal Bookmark(CommandManager manager, FTMCommand top, int count)
            {
                _manager = manager;
                _top = top;
                _count = count;
            }

            /// <summary>True while the undo history stands where it stood when the bookmark was taken.</summary>
            public bool IsCurrent => _manager.UndoCommand == _top && _manager._undo.Count == _count;
        }
    }
}
