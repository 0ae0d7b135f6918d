/*
 * Wraps one Relationship row between two persons, with its order and nature columns and the child
 * links kept by the child-relationship manager. Adding and removing children both go through that
 * manager, keyed by this relationship's ID.
 */
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A relationship row (table Relationship).</summary>
    public class NextDbRelationship : NextDbFactContainer, IDbRelationship
    {
        internal NextDbRelationship(DbRelationshipManager manager)
            : base(manager)
        {
        }

        private FtmDatabaseNext Db => Manager.Database;

        public int Person1ID { get => GetInt(1); set => Set(1, value); }

        public int Person2ID { get => GetInt(2); set => Set(2, value); }

        public int Nature { get => GetInt(3); set => Set(3, value); }

        public int Status { get => GetInt(4); set => Set(4, value); }

        public int Person1Order { get => GetInt(5); set => Set(5, value); }

        public int Person2Order { get => GetInt(6); set => Set(6, value); }

        public IList<IDbChildRelationship> ChildRelationships =>
            Db.DbChildRelationshipManagerImpl.OfRelationship(ID).Cast<IDbChildRelationship>().ToList();

        public IList<IDbMediaFile> MediaFiles => NextDbLinks.MediaFiles(Db, ID, Table.LinkTableID);

        /// <summary>
        /// The manager creates the link between this relationship and the child.
        /// </summary>
        public IDbChildRelationship AddChild(IDbPerson child) => Db.DbChildRelationshipManagerImpl.Link(this, child);

        public void RemoveChild(IDbPerson child)
        {
            // A null child removes nothing.
            if (child == null) return;
            // Every link of this relationship to the child is removed, not just the first, and the
            // matches are copied to a list before any removal.
            foreach (var link in Db.DbChildRelationshipManagerImpl.OfRelationship(ID).Where(c => c.PersonId == child.ID).ToList())
                Db.DbChildRelationshipManagerImpl.RemoveObject(link);
        }
    }
}
