using TaldaTor.Shared.Interfaces;

namespace FTM.Data.DB
{
    /// <summary>A manager that keeps loaded objects and can drop them on request.</summary>
    public interface ICaching
    {
        void FlushCache(FlushOption option);
    }
}
