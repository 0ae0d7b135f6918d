using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FTM.Data.CommandDescription;
using FTM.Data.DB;
using FTM.Data.NextDB.Commands;
using FTM.Data.NextDB.Objects;
using FTM.Shared;
using FTM.Shared.Commands;
using Mono.Data.Sqlite;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>
    /// The rows of one table. Each row is one record object while the tree is open, so a Get
    /// returns the object that a Save changed. Every insert, update and delete raises Saved (and
    /// the handlers registered for that row), is recorded as a step of the open command boundary
    /// (so Undo and Redo write the row back and raise the same event), and, where the boundary
    /// keeps history, adds the history text that the table's builder gives.
    /// </summary>
    public abstract class DbDataManager
    {
        private readonly Dictionary<int, NextDbRecord> _records = new Dictionary<int, NextDbRecord>();
        private readonly Dictionary<int, List<EventHandler<DataEventArgs>>> _rowHandlers = new Dictionary<int, List<EventHandler<DataEventArgs>>>();
        private IFtmHistoryCommandDescBuilder _builder;
        private bool _builderMade;

        protected DbDataManager(FtmDatabaseNext database, NextDbTable table)
        {
            Database = database;
            Table = table;
        }

        public FtmDatabaseNext Database { get; }

        public NextDbTable Table { get; }

        public event EventHandler<DataEventArgs> Saved;

        /// <summary>A new, unsaved record object of this table.</summary>
        protected abstract NextDbRecord NewRecordObject();

        /// <summary>A new, unsaved record object of this table, for the records of other tables that create their link rows.</summary>
        internal NextDbRecord CreateRecord() => NewRecordObject();

        public IDbDataObject GetDataObject(int id) => Find(id);

        /// <summary>Forgets the loaded record objects.</summary>
        internal void ClearLoaded() => _records.Clear();

        public void RegisterWeakOnSaveHandler(int id, EventHandler<DataEventArgs> handler)
        {
            if (!_rowHandlers.TryGetValue(id, out var list)) _rowHandlers[id] = list = new List<EventHandler<DataEventArgs>>();
            list.Add(handler);
        }

        public void UnregisterWeakOnSaveHandler(int id, EventHandler<DataEventArgs> handler)
        {
            if (_rowHandlers.TryGetValue(id, out var list)) list.Remove(handler);
        }

        /// <summary>The row of that id, or null.</summary>
        protected NextDbRecord Find(int id)
        {
            if (id <= 0) return null;
            if (_records.TryGetValue(id, out var record)) return record;
            return Select("ID = @p0", id).FirstOrDefault();
        }

        /// <summary>The rows that the WHERE clause (values as @p0, @p1, ...) selects, in id order unless orderBy says otherwise.</summary>
        protected List<NextDbRecord> Select(string where, params object[] args) => SelectOrdered(where, "ID", args);

        protected List<NextDbRecord> SelectOrdered(string where, string orderBy, params object[] args)
        {
            var result = new List<NextDbRecord>();
            string sql = "SELECT * FROM [" + Table.TableName + "]" + (string.IsNullOrEmpty(where) ? "" : " WHERE " + where) + " ORDER BY " + orderBy;
            using (var cmd = Database.CreateCommand(sql, args))
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    int id = Convert.ToInt32(reader.GetValue(0));
                    if (!_records.TryGetValue(id, out var record))
                    {
                        record = NewRecordObject();
                        record.Data = ReadRow(reader);
                        _records[id] = record;
                    }
                    result.Add(record);
                }
            }
            return result;
        }

        /// <summary>A single value of a query, such as a COUNT.</summary>
        protected object Scalar(string sql, params object[] args)
        {
            using (var cmd = Database.CreateCommand(sql, args)) return cmd.ExecuteScalar();
        }

        public int Count => CountWhere(null);

        /// <summary>The number of rows that the WHERE clause (values as @p0, @p1, ...) selects; every row for null.</summary>
        protected int CountWhere(string where, params object[] args) =>
            Convert.ToInt32(Scalar("SELECT COUNT(*) FROM [" + Table.TableName + "]" + (string.IsNullOrEmpty(where) ? "" : " WHERE " + where), args));

        /// <summary>Writes the record: an insert when it has no id yet, else an update.</summary>
        internal void SaveRecord(NextDbRecord record, bool timeStamp)
        {
            Database.CheckWritable();
            int stamp = Table.IndexOf("ChangeDate");
            if (timeStamp && stamp > 0)
                record.Data[stamp] = NextDbUtil.EncodeDateTime(DateTime.UtcNow);
            object[] newValues = (object[])record.Data.Clone();
            if (record.ID <= 0)
            {
                Insert(record, newValues, false);
                newValues = (object[])record.Data.Clone();
                Record(record, null, newValues);
            }
            else
            {
                object[] oldValues = ReadStored(record.ID);
                if (oldValues == null) Insert(record, newValues, true);   // a new row that was given its id
                else Update(newValues);
                _records[record.ID] = record;
                Record(record, oldValues, newValues);
            }
        }

        /// <summary>Deletes the record's row.</summary>
        public void RemoveObject(IDbDataObject obj)
        {
            if (!(obj is NextDbRecord record) || record.ID <= 0 || record.IsDeleted) return;
            Database.CheckWritable();
            object[] oldValues = ReadStored(record.ID) ?? (object[])record.Data.Clone();
            Delete(record);
            Record(record, oldValues, null);
        }

        private object[] ReadStored(int id)
        {
            using (var cmd = Database.CreateCommand("SELECT * FROM [" + Table.TableName + "] WHERE ID = @p0", id))
            using (var reader = cmd.ExecuteReader())
            {
                return reader.Read() ? ReadRow(reader) : null;
            }
        }

        private object[] ReadRow(IDataRecord reader)
        {
            var values = new object[Table.Columns.Length];
            for (int i = 0; i < values.Length; i++) values[i] = Table.FromDb(i, reader.GetValue(i));
            return values;
        }

        private void Insert(NextDbRecord record, object[] values, bool withId)
        {
            int first = withId ? 0 : 1;
            var names = Table.Columns.Skip(first).Select(c => "[" + c + "]");
            var args = values.Skip(first).ToArray();
            string sql = "INSERT INTO [" + Table.TableName + "] (" + string.Join(", ", names) + ") VALUES (" +
                         string.Join(", ", args.Select((v, i) => "@p" + i)) + ")";
            using (var cmd = Database.CreateCommand(sql, args)) cmd.ExecuteNonQuery();
            if (!withId) values[0] = Convert.ToInt32(Scalar("SELECT last_insert_rowid()"));
            record.Data = values;
            record.IsDeleted = false;
            _records[record.ID] = record;
        }

        private void Update(object[] values)
        {
            var sets = Table.Columns.Skip(1).Select((c, i) => "[" + c + "] = @p" + (i + 1));
            string sql = "UPDATE [" + Table.TableName + "] SET " + string.Join(", ", sets) + " WHERE ID = @p0";
            using (var cmd = Database.CreateCommand(sql, values)) cmd.ExecuteNonQuery();
        }

        private void Delete(NextDbRecord record)
        {
            using (var cmd = Database.CreateCommand("DELETE FROM [" + Table.TableName + "] WHERE ID = @p0", record.ID)) cmd.ExecuteNonQuery();
            _records.Remove(record.ID);
            record.IsDeleted = true;
        }

        /// <summary>Raises the events of one change, records it for undo and adds its history text.</summary>
        private void Record(NextDbRecord record, object[] oldValues, object[] newValues)
        {
            Raise(record, oldValues, newValues);
            var boundary = CommandManager.Current.CurrentBoundary;
            if (boundary == null) return;
            boundary.Add(() => Apply(record, newValues, oldValues), () => Apply(record, oldValues, newValues));
            if (boundary.HistoryEnabled) AddHistory(boundary, record, oldValues, newValues);
        }

        /// <summary>Brings the row from one state to another (null: no row) and raises the event.</summary>
        private void Apply(NextDbRecord record, object[] from, object[] to)
        {
            if (to == null) Delete(record);
            else if (from == null) Insert(record, (object[])to.Clone(), true);
            else
            {
                Update(to);
                record.Data = to;
            }
            Raise(record, from, to);
        }

        private void Raise(NextDbRecord record, object[] oldValues, object[] newValues)
        {
            var e = new DataEventArgs(record, oldValues, newValues);
            Saved?.Invoke(this, e);
            if (_rowHandlers.TryGetValue(record.ID, out var list))
                foreach (var handler in list.ToArray()) handler(this, e);
        }

        private void AddHistory(CommandBoundary boundary, NextDbRecord record, object[] oldValues, object[] newValues)
        {
            if (!_builderMade)
            {
                _builderMade = true;
                _builder = (IFtmHistoryCommandDescBuilder)typeof(BuilderFactory).GetMethod(nameof(BuilderFactory.CreateBuilderForManager))
                    .MakeGenericMethod(GetType()).Invoke(null, new object[] { Database });
            }
            if (_builder == null) return;
            IFtmHistoryCommandDesc desc;
            if (oldValues == null) desc = _builder.GetDescriptionForAdd(record, newValues, Table.ToDictionary(newValues));
            else if (newValues == null) desc = _builder.GetDescriptionForDelete(record, oldValues, Table.ToDictionary(oldValues));
            else desc = _builder.GetDescriptionForEdit(record, oldValues, newValues, Table.ToDictionary(oldValues), Table.ToDictionary(newValues));
            if (desc == null || (desc.Title == null && desc.Description == null)) return;
            HistoryEntryType type;
            switch (boundary.Owner)
            {
                case CommandOwner.Person: type = HistoryEntryType.Person; break;
                case CommandOwner.Place: type = HistoryEntryType.Place; break;
                case CommandOwner.Media: case CommandOwner.MediaFile: type = HistoryEntryType.Media; break;
                case CommandOwner.Source: case CommandOwner.Citation: type = HistoryEntryType.Source; break;
                default: type = HistoryEntryType.Tree; break;
            }
            Database.DbHistoryListManager.AddHistoryItem(boundary.OwnerId ?? OwnerObjectId(record), desc.Title, desc.Description, type, DateTime.UtcNow);
            if (boundary.OwnerId == null) Database.DbHistoryListManagerImpl.FileUnderOwnerIdOnClose(boundary);
        }

        /// <summary>The id of the object a row belongs to: an owned row's (fact's, link's, note's) top owner, else the row's own.</summary>
        private static int OwnerObjectId(NextDbRecord record)
        {
            int id = record.ID;
            for (var row = record as NextDbOwnedRecord; row != null; row = row.LinkedDataObject as NextDbOwnedRecord) id = row.LinkId;
            return id;
        }
    }

    /// <summary>A manager whose rows are TRecord objects.</summary>
    public abstract class DbDataManager<TRecord> : DbDataManager where TRecord : NextDbRecord
    {
        protected DbDataManager(FtmDatabaseNext database, NextDbTable table) : base(database, table)
        {
        }

        public TRecord Get(int id) => (TRecord)Find(id);

        public IList<TRecord> GetAll() => Select(null).Cast<TRecord>().ToList();

        protected List<TRecord> Where(string where, params object[] args) => Select(where, args).Cast<TRecord>().ToList();

        /// <summary>A new record, not yet saved.</summary>
        protected TRecord Create() => (TRecord)NewRecordObject();
    }
}
