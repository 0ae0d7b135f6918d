using TaldaTor.Shared;

namespace FTM.Shared
{
    /// <summary>Creates the caches the object managers use.</summary>
    public static class CacheFactory
    {
        /// <summary>A new bounded cache (MyCache.DefaultCapacity entries).</summary>
        public static MyCache<T> CreateDefaultCache<T>() => new MyCache<T>(MyCache<T>.DefaultCapacity);
    }
}
