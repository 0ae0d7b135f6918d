namespace FTM.Data.DB
{
    /// <summary>A child link row: the child (PersonId) of the relationship of the parents (RelationshipId).</summary>
    public interface IDbChildRelationship : IDbDataObject
    {
        int RelationshipId { get; }

        int PersonId { get; }

        IDbRelationship Relationship { get; }

        /// <summary>The child's relationship with Person1 (the father), a RelationshipNature as a number.</summary>
        int Nature1 { get; set; }

        /// <summary>The child's relationship with Person2 (the mother).</summary>
        int Nature2 { get; set; }

        /// <summary>True for the child's preferred parents.</summary>
        bool Preferred { get; set; }

        /// <summary>The child's position among the relationship's children (0: none).</summary>
        int Order { get; set; }
    }
}
