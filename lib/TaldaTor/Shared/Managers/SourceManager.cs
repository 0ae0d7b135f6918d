/*
 * Declares the tree's master-source manager, which adds nothing to Manager2, so sources are cached
 * by their id's text.
 */
using TaldaTor.Shared.Data;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>The (master) sources of a tree.</summary>
    public abstract class SourceManager : Manager2<SourceID, IMasterSource, MasterSourceData>
    {
        /// <summary>
        /// A null cache makes each lookup read the storage and build a new source object.
        /// </summary>
        protected SourceManager(MyCache<IMasterSource> cache) : base(cache)
        {
        }
    }
}
