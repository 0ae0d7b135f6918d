using System.Collections.Generic;

namespace FTM.Data.Commands
{
    public class CommandAddNewFile : CommandRestoreFilesBase
    {
        /// <summary>
        /// Uses the temp-folder recycler, not the recycle bin.
        /// </summary>
        public CommandAddNewFile(IEnumerable<string> fileList)
            : base(fileList, RecyclerType.Temp)
        {
        }
    }
}
