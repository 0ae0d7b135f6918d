/*
 * Wraps one Publication row. Its public setters all go through Change, which also stamps
 * ModifyDate with the current UTC time.
 */
using System;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>
    /// A publication row. Every setter stamps ModifyDate; setting Xml also sets Size to its
    /// length. CreateDate is set when the manager creates the row.
    /// </summary>
    public class NextDbPublication : NextDbRecord, IDbPublication
    {
        internal NextDbPublication(DbPublicationManager manager)
            : base(manager)
        {
        }

        public string Name { get => GetString(1); set => Change(1, value); }

        public string Type { get => GetString(2); set => Change(2, value); }

        public int Category { get => GetInt(3); set => Change(3, value); }

        public int Attributes { get => GetInt(4); set => Change(4, value); }

        public int Context { get => GetInt(5); set => Change(5, value); }

        public string Xml
        {
            get => GetString(6);
            set
            {
                Change(6, value);
                // Size is set directly, not through Change, and counts the string's characters: a
                // 120-character Xml gives 120, and null gives 0.
                Set(7, value?.Length ?? 0);
            }
        }

        public int Size => GetInt(7);

        public DateTime CreateDate
        {
            // An unset column reads as DateTime.MinValue.
            get => Data[8] == null ? DateTime.MinValue : Get<DateTime>(8);
            internal set => Set(8, value);
        }

        /// <summary>
        /// A row that was never modified reports its CreateDate.
        /// </summary>
        public DateTime ModifyDate => Data[9] == null ? CreateDate : Get<DateTime>(9);

        private void Change(int column, object value)
        {
            Set(column, value);
            // Stamped after every change, so ModifyDate tracks the latest setter call.
            Set(9, DateTime.UtcNow);
        }
    }
}
