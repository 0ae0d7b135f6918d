/*
 * Merge-side lookup that returns tasks by tag id.
 */
namespace FTM.Data
{
    using System.Collections.Generic;

    using TaldaTor.Shared.Interfaces;

    public interface IFtmTaskManagerForMerge
    {
        IEnumerable<ITask> GetTasksByTagId(int tagId);
    }
}
