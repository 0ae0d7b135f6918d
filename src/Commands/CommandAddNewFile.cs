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

        /// <summary>
        /// The files were just made by the caller: the first run records them as they are.
        /// </summary>
        protected internal override void DoFirstExecute()
        {
        }
    }
}
