/*
 * Stores tags, each belonging to one table through its TableID, and finds them by name, by table,
 * or by the rows they are attached to through the TagLink table. EnsureBuiltIn writes the system
 * tags listed in BuiltIn with direct SQL. Removing a tag first has the tag link manager delete its
 * links and then deletes the tag. TagSaved passes its handlers on to the base Saved event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The Tag table: tags of one table (TableID), attached to its rows by the TagLink table.</summary>
    public class DbTagManager : DbDataManager<NextDbTag>, IDbTagManager
    {
        public DbTagManager(FtmDatabaseNext database)
            : base(database, NextDbTagMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbTag(this);

        /// <summary>The system tags every tree has (name, table): the person bookmark.</summary>
        private static readonly object[][] BuiltIn = { new object[] { "SYS_BOOKMARK", NextDbPersonMetaData.Table.LinkTableID } };

        /// <summary>Writes the missing system tags when a writable tree is opened, without undo steps or events.</summary>
        internal void EnsureBuiltIn()
        {
            // Each BuiltIn entry is the parameter array of both statements, so its name binds to
            // @p0 and its table id to @p1. The insert runs only when the count finds no tag with
            // that name in that table, so a repeated call adds nothing.
            foreach (var row in BuiltIn)
                if (CountWhere("Name = @p0 AND TableID = @p1", row) == 0)
                    Database.Execute("INSERT INTO [" + Table.TableName + "] (Name, TableID, ParentID, IsSystem, Emphasize) VALUES (@p0, @p1, 0, 1, 0)", row);
        }

        public event EventHandler<DataEventArgs> TagSaved
        {
            add => Saved += value;
            remove => Saved -= value;
        }

        public IDbTag CreateTag(int parentId, string name, bool isSystem, int? color, bool emphasize, int tableId)
        {
            NextDbTag tag = Create();
            tag.ParentID = parentId;
            tag.Name = name;
            tag.IsSystem = isSystem;
            tag.Color = color;
            tag.Emphasize = emphasize;
            tag.TableId = tableId;
            tag.Save();
            return tag;
        }

        IDbTag IDbTagManager.Get(TagID id) => Get((int)id);

        public IDbTag GetTag(string name, int tableId)
        {
            // The name match ignores case, so "Bookmark" finds "bookmark" in the same table; of
            // several matches the first returned is used. A null name returns null without a
            // query.
            return name == null ? null : Where("TableID = @p0 AND Name = @p1 COLLATE NOCASE", tableId, name).FirstOrDefault();
        }

        public IList<IDbTag> GetAllTags(int tableId) =>
            SelectOrdered("TableID = @p0", "Name COLLATE NOCASE, ID", tableId).Cast<IDbTag>().ToList();

        public IList<IDbTag> GetTags(IDbDataObject row)
        {
            if (row == null || row.ID <= 0) return new List<IDbTag>();
            string tagLinks = NextDbTagLinkMetaData.Table.TableName;
            // The subquery collects the tag ids linked to this row's table and id. The outer
            // select orders those tags by name, ignoring case, with ID breaking ties.
            return SelectOrdered("ID IN (SELECT TagID FROM [" + tagLinks + "] WHERE LinkTableID = @p0 AND LinkID = @p1)", "Name COLLATE NOCASE, ID",
                NextDbOwnedRecord.TableIdOf(row), row.ID).Cast<IDbTag>().ToList();
        }

        /// <summary>
        /// Builds the whole ordered list only to count it.
        /// </summary>
        public int GetTagsCount(IDbDataObject row) => GetTags(row).Count;

        /// <summary>Deletes the tag's links, then the tag, as steps of the open command.</summary>
        public new void RemoveObject(IDbDataObject tag)
        {
            // Anything other than a saved NextDbTag is ignored. The links are deleted first, so no
            // link is left pointing at the deleted tag.
            if (!(tag is NextDbTag row) || row.ID <= 0) return;
            Database.DbTagLinkManagerImpl.RemoveLinksOfTag(row.ID);
            base.RemoveObject(row);
        }
    }
}
