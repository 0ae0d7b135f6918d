using System;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>The data of a relationship: what creating one needs, or a snapshot of a deleted one.</summary>
    public class RelationshipData
    {
        public RelationshipData() { }

        /// <summary>A snapshot of a relationship.</summary>
        public RelationshipData(IRelationship relationship)
        {
            if (relationship == null) throw new ArgumentNullException(nameof(relationship));
            ID = relationship.ID;
            Primary = relationship.Primary;
            Secondary = relationship.Secondary;
            Nature = relationship.Nature;
            Status = relationship.Status;
        }

        public RelationshipID ID { get; set; }
        public IPerson Primary { get; set; }
        public IPerson Secondary { get; set; }
        public RelationshipNature Nature { get; set; }
        public RelationshipStatus Status { get; set; }
    }
}
