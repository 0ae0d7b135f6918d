using FTM.Data.NextDB.Managers;
using TaldaTor.Shared;

namespace FTM.Data.DF
{
    /// <summary>Tells the place manager what the tree database knows of its places.</summary>
    internal class DFPlaceProvider : IPlaceProvider
    {
        private readonly IDbPlaceManager _dbPlaceManager;

        public DFPlaceProvider(IDbPlaceManager dbPlaceManager)
        {
            _dbPlaceManager = dbPlaceManager;
        }

        public int Count => _dbPlaceManager.ObjectsCount;
    }
}
