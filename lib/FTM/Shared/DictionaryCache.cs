using TaldaTor.Shared;

namespace FTM.Shared
{
    /// <summary>A cache without a size limit: every value stays until it is removed or cleared.</summary>
    public class DictionaryCache<T> : MyCache<T>
    {
        public DictionaryCache() : base(0) { }
    }
}
