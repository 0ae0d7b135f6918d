namespace FTM.Data.DB
{
    /// <summary>
    /// A citation link row (table SourceLink): the owner that cites (LinkID in the table
    /// LinkTableID, usually a fact) and the cited citation (SourceID).
    /// </summary>
    public interface IDbSourceLink : IDbDataObject
    {
        /// <summary>Record id of the citation.</summary>
        int SourceID { get; }

        /// <summary>The owner's id when the owner is a fact; 0 otherwise.</summary>
        int AssociatedFactID { get; }

        /// <summary>The owning fact, or null.</summary>
        IDbFact AssociatedFact { get; }
    }
}
