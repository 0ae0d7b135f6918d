/*
 * Passes the file list to the delete base with the trash-can recycler, which calls the shell
 * recycle and restore.
 */
using System.Collections.Generic;

namespace FTM.Data.Commands
{
    public class CommandDeleteFiles : CommandDeleteFilesBase
    {
        public CommandDeleteFiles(IEnumerable<string> fileList)
            : base(fileList, RecyclerType.Trashcan)
        {
        }
    }
}
