using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>
    /// The ChildRelationship table. A person's preferred parents are both the person's
    /// PreferredChildRelID and the Preferred flag of that child link; the two are set together.
    /// </summary>
    public class DbChildRelationshipManager : DbDataManager<NextDbChildRelationship>, IDbChildRelationshipManager
    {
        public DbChildRelationshipManager(FtmDatabaseNext database)
            : base(database, NextDbChildRelationshipMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbChildRelationship(this);

        public event EventHandler<DataEventArgs> ChildRelationshipSaved
        {
            add => Saved += value;
            remove => Saved -= value;
        }

        IDbChildRelationship IDbChildRelationshipManager.Get(int id) => Get(id);

        public void ClearChildSortOrder()
        {
            foreach (var link in Where("ChildOrder <> 0"))
            {
                link.Order = 0;
                link.Save();
            }
        }

        public void IterateChildRelationship(Action<int, int> action)
        {
            using (var cmd = Database.CreateCommand("SELECT RelationshipID, PersonID FROM [ChildRelationship] ORDER BY ID"))
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                    action(Convert.ToInt32(reader.GetValue(0)), Convert.ToInt32(reader.GetValue(1)));
            }
        }

        /// <summary>Deletes the child link; a child that loses its preferred parents gets its first other parents as preferred.</summary>
        public new void RemoveObject(IDbDataObject obj)
        {
            var link = obj as NextDbChildRelationship;
            base.RemoveObject(obj);
            if (link == null) return;
            var child = Database.DbPersonManagerImpl.Get(link.PersonId);
            if (child != null && !Database.DbPersonManagerImpl.IsBeingRemoved(child.ID) && child.PreferredChildRelationshipId == link.ID)
            {
                child.PreferredChildRelationshipId = OfChild(child.ID).FirstOrDefault()?.ID ?? 0;
                child.Save();
            }
        }

        /// <summary>The child links of the person (its parents' relationships), in id order.</summary>
        internal List<NextDbChildRelationship> OfChild(int personId) =>
            personId <= 0 ? new List<NextDbChildRelationship>() : Where("PersonID = @p0", personId);

        /// <summary>The child links of the relationship, in child order.</summary>
        internal List<NextDbChildRelationship> OfRelationship(int relationshipId) =>
            relationshipId <= 0 ? new List<NextDbChildRelationship>() : SelectOrdered("RelationshipID = @p0", "ChildOrder, ID", relationshipId).Cast<NextDbChildRelationship>().ToList();

        /// <summary>Links the child to the relationship (an existing link is returned as it is); a child without preferred parents gets these.</summary>
        internal NextDbChildRelationship Link(NextDbRelationship relationship, IDbPerson child)
        {
            if (child == null) throw new ArgumentNullException(nameof(child));
            if (relationship.ID <= 0) relationship.Save();
            var existing = OfRelationship(relationship.ID).FirstOrDefault(c => c.PersonId == child.ID);
            if (existing != null) return existing;
            var link = Create();
            link.RelationshipId = relationship.ID;
            link.PersonId = child.ID;
            link.Preferred = child.PreferredChildRelationshipId <= 0;
            link.Save();
            if (link.Preferred)
            {
                child.PreferredChildRelationshipId = link.ID;
                child.Save();
            }
            return link;
        }

        /// <summary>Sets the Preferred flag of the person's child links: on for the link with that id, off for the others.</summary>
        internal void MarkPreferred(int personId, int preferredLinkId)
        {
            foreach (var link in OfChild(personId))
            {
                bool preferred = link.ID == preferredLinkId;
                if (link.Preferred == preferred) continue;
                link.Preferred = preferred;
                link.Save();
            }
        }
    }
}
