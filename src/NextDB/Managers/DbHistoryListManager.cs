using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;
using FTM.Shared;
using FTM.Shared.Commands;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>
    /// The history is a log of the commands, not tree data: entries are written straight to the
    /// table, outside the open command's undo steps (the application removes the top entry
    /// itself when it undoes a command).
    /// </summary>
    public class DbHistoryListManager : DbDataManager<NextDbHistoryList>, IDbHistoryListManager
    {
        public DbHistoryListManager(FtmDatabaseNext db)
            : base(db, NextDbHistoryListMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbHistoryList(this);

        public new IList<IDbHistoryList> GetAll() =>
            SelectOrdered(null, "HistoryDate DESC, ID DESC").Cast<IDbHistoryList>().ToList();

        public void AddHistoryItem(int id, string title, string description, HistoryEntryType type, DateTime time)
        {
            Database.CheckWritable();
            Database.Execute("INSERT INTO [" + Table.TableName + "] (ActionTitle, ActionDescription, ChangedObjectID, ChangedObjectType, HistoryDate) VALUES (@p0, @p1, @p2, @p3, @p4)",
                title, description, id, (int)type, time);
        }

        /// <summary>
        /// Files the entry just written again under the id that the open command is given before it
        /// closes (UpdateCommand sets it once the rows are saved).
        /// </summary>
        internal void FileUnderOwnerIdOnClose(CommandBoundary boundary)
        {
            int entry = Convert.ToInt32(Scalar("SELECT last_insert_rowid()"));
            boundary.Closing += (s, e) =>
            {
                if (boundary.OwnerId != null)
                    Database.Execute("UPDATE [" + Table.TableName + "] SET ChangedObjectID = @p0 WHERE ID = @p1", boundary.OwnerId, entry);
            };
        }

        public int RemoveHistoryItem(int id, HistoryEntryType type)
        {
            Database.CheckWritable();
            return Database.Execute("DELETE FROM [" + Table.TableName + "] WHERE ChangedObjectID = @p0 AND ChangedObjectType = @p1", id, (int)type);
        }

        public bool RemoveTopHistoryItem()
        {
            Database.CheckWritable();
            return Database.Execute("DELETE FROM [" + Table.TableName + "] WHERE ID = (SELECT ID FROM [" + Table.TableName + "] ORDER BY HistoryDate DESC, ID DESC LIMIT 1)") > 0;
        }
    }
}
