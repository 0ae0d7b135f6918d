/*
 * Moves one file as an undoable command: execute moves the old path to the new one, undo moves it
 * back, each only if its source file exists.
 */
using FTM.Shared;
using FTM.Shared.Commands;

namespace FTM.Data.Commands
{
    public class CommandRenameFile : FTMCommand
    {
        private readonly string _new;
        private readonly string _old;

        public CommandRenameFile(string src, string dest)
        {
            _old = src;
            _new = dest;
        }

        protected override void DoExecute()
        {
            // If the source is already gone, nothing moves and no error is raised.
            if (FileUtils.Exists(_old))
            {
                FileUtils.Move(_old, _new);
            }
        }

        protected override void DoUnexecute()
        {
            if (FileUtils.Exists(_new))
            {
                FileUtils.Move(_new, _old);
            }
        }
    }
}
