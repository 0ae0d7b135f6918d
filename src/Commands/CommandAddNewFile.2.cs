/*
 * Restores the listed files through a temp recycler on execute, and moves them back into its temp
 * folder on undo.
 */
using System.Collections.Generic;
using FTM.Shared.Commands;
using FTM.Data.Commands.CommandCreators;
using FTM.Data.CommandDescription.Nodes;

namespace FTM.Data.Commands
{
    public class CommandAddNewFile : CommandRestoreFilesBase
    {
        public CommandAddNewFile(IEnumerable<string> fileList)
            : base(fileList, RecyclerType.Temp)
        {
        }
    }
}
