namespace TaldaTor.Shared
{
    /// <summary>
    /// A cached manager whose items are cached by the text of their id (a <see cref="MyCache{T}"/>,
    /// one per manager, e.g. from FTM.Shared.CacheFactory).
    /// </summary>
    public abstract class Manager2<TId, TItem, TData> : CachedManager<TId, string, TItem, TData>
        where TItem : class
        where TData : class
    {
        /// <param name="cache">The cache of items, or null for none.</param>
        protected Manager2(MyCache<TItem> cache) : base(cache)
        {
        }

        /// <summary>The id as text (the key of its item in the cache).</summary>
        protected override string GetCacheKey(TId id) => id?.ToString();
    }
}
