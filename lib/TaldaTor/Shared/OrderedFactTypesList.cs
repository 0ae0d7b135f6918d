using System;
using System.Collections.ObjectModel;

namespace TaldaTor.Shared
{
    /// <summary>Fact types kept in ascending Index order (items of equal Index keep their adding order).</summary>
    public class OrderedFactTypesList : Collection<OrderedFactTypeItem>
    {
        protected override void InsertItem(int index, OrderedFactTypeItem item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            int at = Count;
            while (at > 0 && this[at - 1].Index > item.Index) at--;
            base.InsertItem(at, item);
        }

        protected override void SetItem(int index, OrderedFactTypeItem item)
        {
            RemoveAt(index);
            InsertItem(Count, item);
        }
    }
}
