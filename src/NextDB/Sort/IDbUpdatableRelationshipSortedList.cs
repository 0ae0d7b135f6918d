using FTM.Data.DB;

namespace FTM.Data.NextDB.Sort
{
    /// <summary>A live sorted list of relationships.</summary>
    public interface IDbUpdatableRelationshipSortedList : IUpdatableSortedList<IDbRelationship>
    {
    }
}
