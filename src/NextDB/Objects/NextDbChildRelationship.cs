/*
 * Maps a ChildRelationship row, which joins one child to one parent couple, onto properties by
 * column position; the two ids can be changed only inside the assembly.
 */
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A child link row (table ChildRelationship).</summary>
    public class NextDbChildRelationship : NextDbRecord, IDbChildRelationship
    {
        internal NextDbChildRelationship(DbChildRelationshipManager manager)
            : base(manager)
        {
        }

        public int RelationshipId { get => GetInt(2); internal set => Set(2, value); }

        public int PersonId { get => GetInt(1); internal set => Set(1, value); }

        /// <summary>
        /// Null when no parents are set (id 0 or less); otherwise the relationship row is loaded
        /// through its manager.
        /// </summary>
        public IDbRelationship Relationship =>
            RelationshipId > 0 ? Manager.Database.DbRelationshipManagerImpl.Get(RelationshipId) : null;

        public int Nature1 { get => GetInt(3); set => Set(3, value); }

        public int Nature2 { get => GetInt(4); set => Set(4, value); }

        public bool Preferred { get => GetBool(5); set => Set(5, value); }

        public int Order { get => GetInt(6); set => Set(6, value); }
    }
}
