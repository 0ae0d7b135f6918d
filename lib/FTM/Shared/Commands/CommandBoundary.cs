using System;

namespace FTM.Shared.Commands
{
    /// <summary>
    /// One undoable step around a block of changes: it opens on the manager when created, every change
    /// recorded while it is open (Add) becomes part of it, and disposing it closes the step. A boundary
    /// opened while another is open joins the outer step. Title and Description are node strings
    /// (FTM.Data command descriptions) or plain text.
    /// </summary>
    public class CommandBoundary : ICommandBoundary
    {
        private readonly MacroCommand _macro;
        private bool _cancelled;
        private bool _disposed;

        public CommandBoundary(string name = null, CommandManager manager = null, CommandOwner? owner = null, int? ownerId = null,
            CommandOperationType? commandType = null, bool historyEnable = true, bool isTransactable = false)
            : this(name, manager, isTransactable, true, historyEnable, owner, ownerId, commandType, null)
        {
        }

        public CommandBoundary(string name, CommandOwner? owner, int? ownerId, CommandOperationType? commandType)
            : this(name, CommandManager.Current, owner, ownerId, commandType)
        {
        }

        /// <summary>The form with a description; the memento and lock flags change nothing here.</summary>
        public CommandBoundary(CommandManager manager, string description, CommandOwner? owner, int? ownerId,
            CommandOperationType? commandType, bool saveRepositoryMemento, bool canBeLocked)
            : this(null, manager, owner, ownerId, commandType)
        {
            Description = description;
        }

        /// <summary>
        /// The full form: <paramref name="isUndoable"/> false keeps the step off the undo stack, and a
        /// given <paramref name="macro"/> collects the steps (and tells the UI what to refresh).
        /// </summary>
        public CommandBoundary(string name, CommandManager manager, bool isTransactable, bool isUndoable, bool historyEnable,
            CommandOwner? owner, int? ownerId, CommandOperationType? commandType, MacroCommand macro = null)
        {
            Manager = manager ?? CommandManager.Current;
            Title = name;
            IsTransactable = isTransactable;
            IsUndoable = isUndoable;
            HistoryEnabled = historyEnable;
            Owner = owner ?? CommandOwner.None;
            OwnerId = ownerId;
            OperationType = commandType ?? CommandOperationType.None;
            _macro = macro ?? new MacroCommand(name, historyEnable);
            Manager.Open(this);
        }

        public CommandManager Manager { get; }
        public string Title { get; set; }
        public string Description { get; set; }
        public CommandOwner Owner { get; set; }
        public int? OwnerId { get; set; }
        public CommandOperationType OperationType { get; private set; }
        public bool HistoryEnabled { get; }
        public bool IsTransactable { get; }
        public bool IsUndoable { get; }
        public bool IsCancelled => _cancelled;

        /// <summary>Raised once when the boundary closes, before the manager is told.</summary>
        public event EventHandler Closing;

        /// <summary>The steps recorded so far, in order.</summary>
        public MacroCommand Macro => _macro;

        public void UpdateOperationType(CommandOperationType commandType) => OperationType = commandType;

        /// <summary>Runs <paramref name="command"/> (unless it records a change already made) and records it as a step.</summary>
        public void Add(FTMCommand command)
        {
            if (command == null || _cancelled || _disposed)
            {
                return;
            }

            command.DoFirstExecute();
            _macro.Add(command);
        }

        /// <summary>Records a change already made: <paramref name="undo"/> reverses it, <paramref name="redo"/> makes it again.</summary>
        public void Add(Action undo, Action redo)
        {
            if (_cancelled || _disposed)
            {
                return;
            }

            _macro.Add(new ActionCommand(undo, redo));
        }

        /// <summary>Reverses the changes recorded so far (newest first); the boundary records nothing more.</summary>
        public void Cancel()
        {
            if (_cancelled || _disposed)
            {
                return;
            }

            _cancelled = true;
            CommandManager.RunReplay(_macro.Unexecute);
            _macro.Clear();
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            _macro.Name = Title;
            _macro.Description = Description;
            Closing?.Invoke(this, EventArgs.Empty);
            Manager.Close(this);
            OnDisposed();
        }

        /// <summary>Called once after the boundary was closed.</summary>
        protected virtual void OnDisposed()
        {
        }

        public override string ToString() => Title ?? Description ?? GetType().Name;

        private sealed class ActionCommand : FTMCommand
        {
            private readonly Action _undo;
            private readonly Action _redo;

            public ActionCommand(Action undo, Action redo)
            {
                _undo = undo;
                _redo = redo;
            }

            protected internal override void DoFirstExecute()
            {
            }

            protected override void DoExecute() => _redo?.Invoke();

            protected override void DoUnexecute() => _undo?.Invoke();
        }
    }
}
