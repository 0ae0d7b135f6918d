using System;
using FTM.Data.NextDB.Managers;
using FTM.Data.NextDB.Objects;

namespace FTM.Data.DB
{
    /// <summary>
    /// A row of one table, held by its manager: column 0 is the id (0 until the row is first
    /// saved). Save writes the row, stamps ChangeDate where the table has one, and raises the
    /// manager's saved event.
    /// </summary>
    public abstract class NextDbRecord : IDbDataObject
    {
        private object[] _data;

        protected NextDbRecord(DbDataManager manager)
        {
            Manager = manager;
            _data = manager.Table.CreateDefaults();
        }

        public DbDataManager Manager { get; }

        public NextDbTable Table => Manager.Table;

        public int ID => (int)_data[0];

        public bool IsValid => ID > 0 && !IsDeleted;

        internal bool IsDeleted { get; set; }

        public object[] Data
        {
            get => _data;
            set => _data = (object[])value.Clone();
        }

        public void Save() => Manager.SaveRecord(this, true);

        public void SaveWithoutTimeStamp() => Manager.SaveRecord(this, false);

        /// <summary>True when the column's value differs between the two arrays (a missing array counts as changed).</summary>
        public bool IsColumnChanging(int column, object[] oldValues, object[] newValues)
        {
            if (oldValues == null || newValues == null) return true;
            return !Equals(oldValues[column], newValues[column]);
        }

        protected T Get<T>(int column)
        {
            object value = _data[column];
            return value == null ? default(T) : (T)value;
        }

        /// <summary>Writes into a copy of the row's array, so that an array handed out by Data (an edit memento) keeps its values.</summary>
        protected void Set(int column, object value)
        {
            var data = (object[])_data.Clone();
            data[column] = value;
            _data = data;
        }

        protected string GetString(int column) => _data[column] as string;

        protected int GetInt(int column) => _data[column] == null ? 0 : (int)_data[column];

        protected bool GetBool(int column) => _data[column] != null && (bool)_data[column];

        public override string ToString() => Table.TableName + " " + ID;
    }
}
