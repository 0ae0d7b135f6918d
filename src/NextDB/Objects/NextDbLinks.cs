using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>
    /// The rows of other tables that belong to a row: link rows name their owner with the columns
    /// LinkID and LinkTableID (notes, tasks, web links, media links, citation links, facts).
    /// </summary>
    internal static class NextDbLinks
    {
        /// <summary>The ids that an SQL query (values as @p0, @p1, ...) gives in its first column.</summary>
        internal static List<int> Ids(FtmDatabaseNext db, string sql, params object[] args)
        {
            var ids = new List<int>();
            using (var cmd = db.CreateCommand(sql, args))
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                    if (!reader.IsDBNull(0)) ids.Add(Convert.ToInt32(reader.GetValue(0)));
            }
            return ids;
        }

        /// <summary>The rows of the manager's table that belong to the owner, in id order (or in the order of orderBy).</summary>
        internal static List<T> Rows<T>(DbDataManager manager, int ownerId, int ownerTableId, string orderBy = "ID") where T : class
        {
            if (manager == null || ownerId <= 0 || !IsLinkTable(manager.Table)) return new List<T>();
            var ids = Ids(manager.Database, "SELECT ID FROM [" + manager.Table.TableName + "] WHERE LinkID = @p0 AND LinkTableID = @p1 ORDER BY " + orderBy, ownerId, ownerTableId);
            return ids.Select(id => manager.GetDataObject(id) as T).Where(x => x != null).ToList();
        }

        /// <summary>The number of rows of the manager's table that belong to the owner.</summary>
        internal static int Count(DbDataManager manager, int ownerId, int ownerTableId)
        {
            if (manager == null || ownerId <= 0 || !IsLinkTable(manager.Table)) return 0;
            using (var cmd = manager.Database.CreateCommand("SELECT COUNT(*) FROM [" + manager.Table.TableName + "] WHERE LinkID = @p0 AND LinkTableID = @p1", ownerId, ownerTableId))
                return Convert.ToInt32(cmd.ExecuteScalar());
        }

        /// <summary>The media files attached to the owner through media links, in file order.</summary>
        internal static List<IDbMediaFile> MediaFiles(FtmDatabaseNext db, int ownerId, int ownerTableId)
        {
            var links = Rows<IDbMediaLink>(db.DbMediaLinkManagerImpl, ownerId, ownerTableId, "FileOrder, ID");
            return links.Select(l => db.DbMediaFileManagerImpl.GetDataObject(l.MediaFileID) as IDbMediaFile).Where(m => m != null).ToList();
        }

        /// <summary>The citations linked to the owner through citation links.</summary>
        internal static List<IDbSource> Sources(FtmDatabaseNext db, int ownerId, int ownerTableId)
        {
            var links = Rows<IDbSourceLink>(db.DbCitationLinkManagerImpl, ownerId, ownerTableId);
            return links.Select(l => db.DbCitationManagerImpl.GetDataObject(l.SourceID) as IDbSource).Where(s => s != null).ToList();
        }

        /// <summary>The owner row that LinkID and LinkTableID name, or null.</summary>
        internal static IDbDataObject Owner(FtmDatabaseNext db, int linkId, int linkTableId)
        {
            if (linkId <= 0) return null;
            DbDataManager manager = Manager(db, linkTableId);
            return manager?.GetDataObject(linkId);
        }

        /// <summary>The manager of the table with that LinkTableID, or null.</summary>
        internal static DbDataManager Manager(FtmDatabaseNext db, int linkTableId)
        {
            foreach (DbDataManager manager in db.Managers)
                if (manager.Table.LinkTableID == linkTableId)
                    return manager;
            return null;
        }

        /// <summary>The managers of the tables whose rows belong to an owner row.</summary>
        internal static IEnumerable<DbDataManager> LinkManagers(FtmDatabaseNext db)
        {
            return db.Managers.Where(m => IsLinkTable(m.Table));
        }

        /// <summary>Sets a column of a record by its name.</summary>
        internal static void SetColumn(NextDbRecord record, string column, object value)
        {
            int i = record.Table.IndexOf(column);
            if (i < 0) throw new InvalidOperationException("The table " + record.Table.TableName + " has no column " + column + ".");
            record.Data[i] = value;
        }

        /// <summary>Makes a new row of the manager's table belong to the owner (not saved).</summary>
        internal static NextDbRecord NewLinkedRow(DbDataManager manager, int ownerId, int ownerTableId)
        {
            var record = manager.CreateRecord();
            SetColumn(record, "LinkID", ownerId);
            SetColumn(record, "LinkTableID", ownerTableId);
            return record;
        }

        private static bool IsLinkTable(NextDbTable table) => table.IndexOf("LinkID") > 0 && table.IndexOf("LinkTableID") > 0;
    }
}
