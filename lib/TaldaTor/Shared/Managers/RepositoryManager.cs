using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>The repositories (archives, libraries) of a tree.</summary>
    public abstract class RepositoryManager : Manager2<RepositoryID, IRepository, RepositoryData>
    {
        protected RepositoryManager(MyCache<IRepository> cache) : base(cache)
        {
        }
    }
}
