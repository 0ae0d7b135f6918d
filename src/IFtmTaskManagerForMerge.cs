/*
 * Finds tasks associated with a given integer tag id.
 */
using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data
{
    public interface IFtmTaskManagerForMerge
    {
        IEnumerable<ITask> GetTasksByTagId(int tagId);
    }
}
