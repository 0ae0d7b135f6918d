/*
 * Passes the file list to the restore base with the trash-can recycler, whose Restore and
 * MassRestore call the shell utilities.
 */
using System.Collections.Generic;

namespace FTM.Data.Commands
{
    public class CommandRestoreFiles : CommandRestoreFilesBase
    {
        public CommandRestoreFiles(IEnumerable<string> fileList)
            : base(fileList, RecyclerType.Trashcan)
        {
        }
    }
}
