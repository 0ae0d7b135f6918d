/*
 * Delete and restore commands for a list of files, built on a shared recycle-command base that
 * supplies the file list and the recycler. Deleting sends every file to the recycler in parallel,
 * and undo restores the whole list in one mass call. Restoring does the reverse: it restores files
 * one by one in parallel and recycles them again on undo.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FTM.Shared.Commands;
using FTM.Shared;

namespace FTM.Data.Commands
{
    public abstract class CommandDeleteFilesBase : CommandRecycleFileBase
    {
        protected CommandDeleteFilesBase(IEnumerable<string> fileList, RecyclerType recyclerType) : base(fileList, recyclerType)
        {
        }

        protected sealed override void DoExecute()
        {
            // Parallel.ForEach returns only after every file has been processed, and no order
            // between files is kept.
            Parallel.ForEach(_fileList, Recycler.Recycle);
        }

        protected sealed override void DoUnexecute()
        {
            Recycler.MassRestore(_fileList);
        }
    }

    public class CommandDeleteFilesToTemp: CommandDeleteFilesBase
    {
        public CommandDeleteFilesToTemp(IEnumerable<string> fileList) : base(fileList, RecyclerType.Temp)
        {
        }
    }

    public abstract class CommandRestoreFilesBase : CommandRecycleFileBase
    {
        protected CommandRestoreFilesBase(IEnumerable<string> fileList, RecyclerType recyclerType) : base(fileList, recyclerType)
        {
        }

        protected sealed override void DoExecute()
        {
            Parallel.ForEach(_fileList, file => { Recycler.Restore(file); });
        }

        protected sealed override void DoUnexecute()
        {
            Parallel.ForEach(_fileList, Recycler.Recycle);
        }

        public override string ToString()
        {
            return GlobalStrings.RestoreFiles;
        }
    }
}
