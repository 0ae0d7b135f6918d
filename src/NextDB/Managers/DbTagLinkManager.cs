/*
 * Keeps the rows that attach a tag to a row of some table, each link holding the tag id, the row
 * id and the row's table id from NextDbOwnedRecord.TableIdOf. AttachTag looks up a link with the
 * same three values before creating one, so attaching twice returns the stored link. DetachTag and
 * RemoveLinksOfTag delete links one at a time through RemoveObject, and the other methods count or
 * read a tag's links.
 */
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The TagLink table: [1] TagID, [2] LinkID (the tagged row), [3] LinkTableID.</summary>
    public class DbTagLinkManager : DbDataManager<NextDbTagLink>, IDbTagLinkManager
    {
        public DbTagLinkManager(FtmDatabaseNext database)
            : base(database, NextDbTagLinkMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbTagLink(this);

        /// <summary>
        /// Matches all three columns; DetachTag removes every match, while AttachTag reuses only
        /// the first.
        /// </summary>
        private List<NextDbTagLink> LinksOf(IDbDataObject row, IDbTag tag)
        {
            return Where("TagID = @p0 AND LinkTableID = @p1 AND LinkID = @p2", tag.ID, NextDbOwnedRecord.TableIdOf(row), row.ID);
        }

        public IDbTagLink AttachTag(IDbDataObject row, IDbTag tag)
        {
            // A row or tag that is not saved yet (id 0 or less) cannot be linked, so null is
            // returned instead of a link.
            if (row == null || tag == null || row.ID <= 0 || tag.ID <= 0) return null;
            var existing = LinksOf(row, tag).FirstOrDefault();
            if (existing != null) return existing;
            NextDbTagLink link = Create();
            link.TagId = tag.ID;
            link.SetOwner(row);
            link.Save();
            return link;
        }

        public void DetachTag(IDbDataObject row, IDbTag tag)
        {
            if (row == null || tag == null) return;
            foreach (var link in LinksOf(row, tag)) RemoveObject(link);
        }

        public bool HasAssociatedObject(IDbTag tag)
        {
            if (tag == null) return false;
            return CountWhere("TagID = @p0", tag.ID) > 0;
        }

        public IList<T> GetAssociatedObjects<T>(IDbTag tag, int tableId) where T : class, IDbDataObject
        {
            if (tag == null) return new List<T>();
            // Links come in LinkID order. A link whose object is not a T is dropped, and Distinct
            // keeps one entry when several links reach the same object.
            return SelectOrdered("TagID = @p0 AND LinkTableID = @p1", "LinkID", tag.ID, tableId)
                .Cast<NextDbTagLink>()
                .Select(link => link.LinkedDataObject as T)
                .Where(row => row != null)
                .Distinct()
                .ToList();
        }

        public bool IsIdPresentAmongAssociatedObjects(IDbTag tag, int tableId, int id)
        {
            if (tag == null) return false;
            return CountWhere("TagID = @p0 AND LinkTableID = @p1 AND LinkID = @p2", tag.ID, tableId, id) > 0;
        }

        /// <summary>Deletes the links of the tag.</summary>
        internal void RemoveLinksOfTag(int tagId)
        {
            foreach (var link in Where("TagID = @p0", tagId)) RemoveObject(link);
        }
    }
}
