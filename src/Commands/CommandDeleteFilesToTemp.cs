/*
 * Deletes files by recycling them. Execute hands each listed file to the recycler, and undo asks
 * it to restore each one. The temp variant moves files into a temp folder that belongs to one
 * command.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FTM.Data.Commands
{
    public class CommandDeleteFilesToTemp : CommandDeleteFilesBase
    {
        public CommandDeleteFilesToTemp(IEnumerable<string> fileList)
            : base(fileList, RecyclerType.Temp)
        {
        }    
    }

    public abstract class CommandDeleteFilesBase : CommandRecycleFileBase
    {
        protected CommandDeleteFilesBase(IEnumerable<string> fileList, RecyclerType recyclerType) 
            : base(fileList, recyclerType)
        {

        }

        protected sealed override void DoExecute()
        {
            // Files are processed concurrently, so no order between them holds.
            Parallel.ForEach(_fileList, Recycler.Recycle);
        }

        protected sealed override void DoUnexecute()
        {
            // A lambda wraps Restore because it returns bool, which an Action<string> method group
            // can't take; the result is dropped.
            Parallel.ForEach(_fileList, file => Recycler.Restore(file));
        }
    }
}
