using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>A fact type at a position in an ordered list.</summary>
    public class OrderedFactTypeItem
    {
        public OrderedFactTypeItem(FactTypeID id, int index)
        {
            ID = id;
            Index = index;
        }

        public FactTypeID ID { get; }
        public int Index { get; }
    }
}
