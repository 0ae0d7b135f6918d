using System.Collections.Generic;

namespace FTM.Data.DB
{
    /// <summary>
    /// A relationship row: two partners (Person1 the male slot, Person2 the female slot; 0 for an
    /// open slot), its nature and status, and the child links of its children.
    /// </summary>
    public interface IDbRelationship : IDbFactContainer
    {
        int Person1ID { get; set; }

        int Person2ID { get; set; }

        /// <summary>RelationshipNature as a number.</summary>
        int Nature { get; set; }

        /// <summary>RelationshipStatus as a number.</summary>
        int Status { get; set; }

        /// <summary>The position of the relationship among Person1's relationships (0: none).</summary>
        int Person1Order { get; set; }

        /// <summary>The position of the relationship among Person2's relationships (0: none).</summary>
        int Person2Order { get; set; }

        /// <summary>The child links of the relationship, in child order.</summary>
        IList<IDbChildRelationship> ChildRelationships { get; }

        IList<IDbMediaFile> MediaFiles { get; }

        /// <summary>Links the person as a child of the relationship and saves the link; an existing link is returned as it is.</summary>
        IDbChildRelationship AddChild(IDbPerson child);

        /// <summary>Deletes the child link of the person, if any.</summary>
        void RemoveChild(IDbPerson child);
    }
}
