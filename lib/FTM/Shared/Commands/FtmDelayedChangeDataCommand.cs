using System;

namespace FTM.Shared.Commands
{
    /// <summary>
    /// Records a value change the caller has already made (old and new value given), so recording it
    /// sets nothing; undo sets the old value, redo the new one.
    /// </summary>
    public class FtmDelayedChangeDataCommand<T> : FTMCommand
    {
        private readonly Action<T> _setter;
        private readonly T _oldValue;
        private readonly T _newValue;

        public FtmDelayedChangeDataCommand(Action<T> setter, T oldValue, T newValue)
        {
            _setter = setter;
            _oldValue = oldValue;
            _newValue = newValue;
        }

        protected internal override void DoFirstExecute()
        {
        }

        protected override void DoExecute() => _setter(_newValue);

        protected override void DoUnexecute() => _setter(_oldValue);
    }
}
