using System;
using System.Collections.Generic;
using FTM.Data.DB;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The research tasks of the tree.</summary>
    public interface IDbTaskManager
    {
        /// <summary>A task was added, changed or removed.</summary>
        event EventHandler<DataEventArgs> TaskSaved;

        int ObjectsCount { get; }

        /// <summary>Adds and saves a task of the tree with that text and category tag (0 or less: none).</summary>
        IDbTask CreateTask(string text, int categoryId);

        IDbTask Get(int id);

        IList<IDbTask> GetAll();

        /// <summary>The tasks of that category tag.</summary>
        IEnumerable<int> GetTaskIdsByTagId(int tagId);

        /// <summary>Copies the data (text, priority, completion, system flag, due date) into the task and saves it; null data changes nothing.</summary>
        void InitializeDbTaskWithTaskData(IDbTask task, TaskData data);

        void RemoveObject(IDbDataObject task);
    }
}
