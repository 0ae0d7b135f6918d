using TaldaTor.Shared.Interfaces;

namespace FTM.Data.Sort
{
    /// <summary>Sorted list of relationships over a database relationship list.</summary>
    public interface IFtmRelationshipSortedList : IFtmUpdatableSortedList<IRelationship>
    {
    }
}
