/*
 * Stores the items of dynamic filters. Each item row holds a filter id, JSON and SQL text, an
 * operation, an include flag, a parent item, an order number and a TableIDMask. New items go to
 * the end of their filter's order, existing ones are rewritten field by field, and the JSON of a
 * filter's items is read back as one array in order. An item can own a person-list table named
 * after its id: it is filled from another filter's DynamicFilterPerson rows and dropped with an
 * undo step. AllTablesMask gives the filter manager the union of all masks, which it uses to
 * decide when a changed table invalidates filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;
using FTM.Shared.Commands;

namespace FTM.Data.NextDB.Managers
{
    public class DbDynamicFilterItemManager : DbDataManager<NextDbDynamicFilterItem>, IDbDynamicFilterItemManager
    {
        public DbDynamicFilterItemManager(FtmDatabaseNext db)
            : base(db, NextDbDynamicFilterItemMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbDynamicFilterItem(this);

        IDbDynamicFilterItem IDbDynamicFilterItemManager.Get(int id) => Get(id);

        public int AddDynamicFilterItem(int filterId, string json, string sql, int operationID, int includeID, int includeFilter,
            long invalidatingTables, int parent)
        {
            // MAX is NULL (or DBNull) when the filter has no items yet, so the first item gets 0.
            // Items at 0, 1 and 4 give the new item 5.
            object last = Scalar("SELECT MAX(OrderNum) FROM [" + Table.TableName + "] WHERE FilterID = @p0", filterId);
            NextDbDynamicFilterItem item = Create();
            item.OrderNum = last == null || last is DBNull ? 0 : Convert.ToInt32(last) + 1;
            // The mask arrives as a long and is cast to the TableIDMask enum here, while
            // UpdateDynamicFilterItem takes the enum directly.
            Fill(item, filterId, json, sql, operationID, includeID, includeFilter, parent, (TableIDMask)invalidatingTables);
            item.Save();
            // The id is read after saving, so for a new item it is the id the insert gave the row.
            return item.ID;
        }

        public void UpdateDynamicFilterItem(int itemId, int filterId, string json, string sql, int operationID, int includeID,
            int includeFilter, int orderNum, int parent, TableIDMask invalidatingTables)
        {
            NextDbDynamicFilterItem item = Get(itemId);
            // An unknown id makes the whole update a silent no-op.
            if (item == null) return;
            // Unlike AddDynamicFilterItem, the caller chooses OrderNum here, and nothing checks it
            // against the other items' numbers.
            item.OrderNum = orderNum;
            Fill(item, filterId, json, sql, operationID, includeID, includeFilter, parent, invalidatingTables);
            item.Save();
        }

        public IList<IDbDynamicFilterItem> GetAllItemsForFilter(int filterId) =>
            Where("FilterID = @p0", filterId).Cast<IDbDynamicFilterItem>().ToList();

        public object GetFilterItemJSON(int filterId)
        {
            // OrderBy is stable, and Where returns rows in id order, so items with equal OrderNum
            // keep their id order. Blank JSON is dropped, so a filter without items yields "[]".
            var parts = GetAllItemsForFilter(filterId).OrderBy(i => i.OrderNum)
                .Select(i => i.FilterItemJson).Where(j => !string.IsNullOrWhiteSpace(j));
            return "[" + string.Join(",", parts) + "]";
        }

        public void CopyFilterItemList(int oldFilterId, int itemId)
        {
            Database.CheckWritable();
            string list = ListTableName(itemId);
            Database.Execute("DROP TABLE IF EXISTS [" + list + "]");
            Database.Execute("CREATE TABLE [" + list + "] (ID INTEGER PRIMARY KEY)");
            // ID is the primary key and OR IGNORE is used, so each person appears at most once in
            // the list.
            Database.Execute("INSERT OR IGNORE INTO [" + list + "] (ID) SELECT PersonID FROM [" + DbDynamicFilterManager.PersonTable + "] WHERE FilterID = @p0", oldFilterId);
        }

        /// <summary>Drops the item's person list; Undo of the open command writes the list back.</summary>
        public void RemoveFilterList(int itemId)
        {
            Database.CheckWritable();
            string list = ListTableName(itemId);
            // The ids are read before the drop so that the undo action below can rebuild the list.
            List<int> ids = Database.DbDynamicFilterManagerImpl.GetPersonsFromFilterItemList(itemId);
            Database.Execute("DROP TABLE IF EXISTS [" + list + "]");
            // The first action undoes (recreate and refill the table), the second redoes (drop it
            // again). With no open boundary the drop cannot be undone.
            CommandManager.Current.CurrentBoundary?.Add(() =>
            {
                Database.Execute("CREATE TABLE IF NOT EXISTS [" + list + "] (ID INTEGER PRIMARY KEY)");
                foreach (int id in ids) Database.Execute("INSERT OR IGNORE INTO [" + list + "] (ID) VALUES (@p0)", id);
            }, () => Database.Execute("DROP TABLE IF EXISTS [" + list + "]"));
        }

        /// <summary>The table of an item's fixed person list (column ID: the person id).</summary>
        internal static string ListTableName(int itemId) => "FilterItemList_" + itemId;

        /// <summary>The union of the TableIDMask of all items.</summary>
        internal long AllTablesMask()
        {
            // Bits are OR-ed together: masks 0b0101 and 0b0011 give 0b0111.
            long mask = 0;
            using (var cmd = Database.CreateCommand("SELECT DISTINCT TableIDMask FROM [" + Table.TableName + "] WHERE TableIDMask IS NOT NULL AND TableIDMask <> 0"))
            using (var reader = cmd.ExecuteReader())
                while (reader.Read()) mask |= Convert.ToInt64(reader.GetValue(0));
            return mask;
        }

        private static void Fill(NextDbDynamicFilterItem item, int filterId, string json, string sql, int operationID, int includeID,
            int includeFilter, int parent, TableIDMask invalidatingTables)
        {
            // Every stored field except OrderNum is written here; each caller sets OrderNum itself
            // beforehand.
            item.FilterID = filterId;
            item.FilterItemJson = json;
            item.FilterItemSQL = sql;
            item.OperationID = operationID;
            item.IncludeID = includeID;
            item.IncludeFilter = includeFilter;
            item.ParentItem = parent;
            item.TableIDMask = invalidatingTables;
        }
    }
}
