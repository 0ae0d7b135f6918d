using System;

namespace FTM.Shared.Commands
{
    /// <summary>
    /// Sets a value through a setter as an undoable step: on first run it reads the old value with
    /// the getter, then sets the new one; undo sets the old value back.
    /// </summary>
    public class FtmChangeDataCommand<T> : FTMCommand
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly T _newValue;
        private T _oldValue;

        public FtmChangeDataCommand(Func<T> getter, Action<T> setter, T newValue)
        {
            _getter = getter;
            _setter = setter;
            _newValue = newValue;
        }

        protected internal override void DoFirstExecute()
        {
            _oldValue = _getter();
            _setter(_newValue);
        }

        protected override void DoExecute() => _setter(_newValue);

        protected override void DoUnexecute() => _setter(_oldValue);
    }
}
