/*
 * Creates and reads task rows and copies values between them and TaskData. A missing due date is
 * stored as NoDueDate: InitializeDbTaskWithTaskData writes it when the data's DueDate is null, and
 * InitializeTaskDataWithDbTask turns it back into null. GetTaskIdsByTagId finds the tasks tied to
 * a tag either through their Category or through the TagLink table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>
    /// The Task table. A task without a due date stores 1 January 2000 (the date the task objects
    /// read as none); dates are stored as whole seconds since 1970, of the date's own clock.
    /// </summary>
    public class DbTaskManager : DbDataManager<NextDbTask>, IDbTaskManager
    {
        /// <summary>
        /// The read-back compares by exact equality, so a stored due date equal to this, midnight
        /// included, reads back as null.
        /// </summary>
        internal static readonly DateTime NoDueDate = new DateTime(2000, 1, 1);

        public DbTaskManager(FtmDatabaseNext database)
            : base(database, NextDbTaskMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbTask(this);

        public event EventHandler<DataEventArgs> TaskSaved
        {
            add => Saved += value;
            remove => Saved -= value;
        }

        public int ObjectsCount => Count;

        public IDbTask CreateTask(string text, int categoryId)
        {
            NextDbTask task = Create();
            task.Text = text;
            task.Category = categoryId;
            task.Save();
            return task;
        }

        IDbTask IDbTaskManager.Get(int id) => Get(id);

        IList<IDbTask> IDbTaskManager.GetAll() => GetAll().Cast<IDbTask>().ToList();

        public IEnumerable<int> GetTaskIdsByTagId(int tagId)
        {
            string tagLinks = NextDbTagLinkMetaData.Table.TableName;
            // @p0 is used twice. A task matches when its Category is the tag id, or when a TagLink
            // row with that tag points at it with this table's LinkTableID. For tag 5, a task with
            // Category 5 and a task linked to tag 5 are both returned, each once, because the rows
            // come from one select.
            return Where("Category = @p0 OR ID IN (SELECT LinkID FROM [" + tagLinks + "] WHERE TagID = @p0 AND LinkTableID = @p1)", tagId, Table.LinkTableID)
                .Select(t => t.ID).ToList();
        }

        public void InitializeDbTaskWithTaskData(IDbTask task, TaskData data)
        {
            if (task == null || data == null) return;
            task.Text = data.Text;
            task.Priority = data.Priority;
            task.Complete = data.IsComplete;
            // SystemTask is set only on a NextDbTask; other IDbTask implementations keep their
            // value.
            if (task is NextDbTask row) row.SystemTask = data.IsSystemTask;
            // Date drops the time of day, so 14:30 on 3 March is stored as midnight of 3 March. A
            // null DueDate stores NoDueDate.
            task.DueDate = (data.DueDate ?? NoDueDate).Date;
            task.Save();
        }

        /// <summary>Copies the task's values into the data.</summary>
        public static TaskData InitializeTaskDataWithDbTask(TaskData dest, IDbTask src)
        {
            dest.ID = src.ID;
            dest.Text = src.Text;
            dest.Priority = src.Priority;
            dest.IsComplete = src.Complete;
            dest.IsSystemTask = src.SystemTask;
            dest.CreateDate = src.CreateDate;
            dest.DueDate = src.DueDate == NoDueDate ? (DateTime?)null : src.DueDate;
            return dest;
        }
    }
}
