using System.Collections.Generic;
using MyFamily.Shared.Interfaces;

namespace FTM.Data
{
    public interface IFtmTaskManagerForMerge
    {
        /// <summary>
        /// Finds tasks by the given tag id.
        /// </summary>
        IEnumerable<ITask> GetTasksByTagId(int tagId);
    }
}
