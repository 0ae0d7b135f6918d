/*
 * A relationship holds the Primary and Secondary partners, its nature and status, and the
 * children, which can be listed sorted or unsorted.
 */
using System.Collections.Generic;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>A couple (or single parent) relationship with its children.</summary>
    public interface IRelationship : IIdentifiable<RelationshipID>, IFactContainer
    {
        IPerson Primary { get; set; }
        IPerson Secondary { get; set; }
        RelationshipNature Nature { get; set; }
        RelationshipStatus Status { get; set; }
        IList<IChild> GetChildren(bool sort);
        IChild AddChild(IPerson child);
        /// <summary>
        /// Removal takes the child's person, not the IChild link.
        /// </summary>
        void RemoveChild(IPerson child);
    }
}
