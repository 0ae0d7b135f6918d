using System.Collections.Generic;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>Orders dates by time (before &lt; about/exact &lt; after on the same day); null first, text dates last.</summary>
    public class DateComparer : IComparer<IDate>
    {
        public int Compare(IDate x, IDate y)
        {
            if (ReferenceEquals(x, y)) return 0;
            if (x == null) return -1;
            if (y == null) return 1;
            long kx = (x as Date)?.SortKey ?? long.MaxValue, ky = (y as Date)?.SortKey ?? long.MaxValue;
            return kx.CompareTo(ky);
        }
    }
}
