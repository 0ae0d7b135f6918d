using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>
    /// A cached manager whose items have a plain integral id (the record number), which is also the
    /// cache key. A negative id is a view of the record of its absolute value and is cached apart.
    /// </summary>
    public abstract class Manager2IntegralID<TItem, TData> : CachedManager<int, int, TItem, TData>
        where TItem : class
        where TData : class
    {
        /// <param name="cache">The cache of items, or null for none.</param>
        protected Manager2IntegralID(MyCache<int, TItem> cache) : base(cache)
        {
        }

        /// <summary>The id itself (0, no record, is never cached).</summary>
        protected override int GetCacheKey(int id) => id;

        protected override bool TryGetID(TItem item, out int id)
        {
            if (item is IIntegralIdentifiable<int> integral)
            {
                id = integral.IDIntegral;
                return true;
            }
            return base.TryGetID(item, out id);
        }
    }
}
