using System;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A research task; its dates are stored as seconds since 1970 (UTC).</summary>
    public class NextDbTask : NextDbOwnedRecord, IDbTask
    {
        /// <summary>A new task is created now and has no due date (rows read from the file replace both).</summary>
        internal NextDbTask(DbTaskManager manager)
            : base(manager)
        {
            CreateDate = DateTime.UtcNow;
            DueDate = DbTaskManager.NoDueDate;
        }

        public string Text
        {
            get => GetString(3);
            set => Set(3, value);
        }

        /// <summary>The id of the category tag given when the task was created (0 or less: none).</summary>
        internal int Category
        {
            get => GetInt(4);
            set => Set(4, value);
        }

        public int Priority
        {
            get => GetInt(5);
            set => Set(5, value);
        }

        public DateTime DueDate
        {
            get => NextDbUtil.DecodeDateTime(GetInt(6));
            set => Set(6, NextDbUtil.EncodeDateTime(value));
        }

        public bool Complete
        {
            get => GetBool(7);
            set => Set(7, value);
        }

        public bool SystemTask
        {
            get => GetBool(8);
            internal set => Set(8, value);
        }

        public DateTime CreateDate
        {
            get => NextDbUtil.DecodeDateTime(GetInt(9));
            internal set => Set(9, NextDbUtil.EncodeDateTime(value));
        }
    }
}
