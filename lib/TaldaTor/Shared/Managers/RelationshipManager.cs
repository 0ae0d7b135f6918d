using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>The relationships (couples) of a tree.</summary>
    public abstract class RelationshipManager : Manager2<RelationshipID, IRelationship, RelationshipData>
    {
        protected RelationshipManager(MyCache<IRelationship> cache) : base(cache)
        {
        }

        /// <summary>The relationship of two people, or null when they have none.</summary>
        public abstract IRelationship Get(PersonID p1, PersonID p2);
    }
}
