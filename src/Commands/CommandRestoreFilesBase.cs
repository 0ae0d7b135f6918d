/*
 * Inverts the delete base: execute asks the recycler to restore each listed file, and undo
 * recycles them, with both passes handling files in parallel.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FTM.Shared;
using FTM.Shared.Commands;

namespace FTM.Data.Commands
{
    public abstract class CommandRestoreFilesBase : CommandRecycleFileBase
    {
        protected CommandRestoreFilesBase(IEnumerable<string> fileList, RecyclerType recyclerType) :
            base(fileList, recyclerType)
        {
        }

        protected sealed override void DoExecute()
        {
            // An exception from any file ends the loop with an AggregateException.
            Parallel.ForEach(_fileList, file => Recycler.Restore(file));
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
