using System.Collections.Generic;
using FTM.Data.DB;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The files of album-walk nodes.</summary>
    public interface IDbAWNodeMediaManager
    {
        /// <summary>The files of the node, in id order.</summary>
        IEnumerable<IDbAWNodeMedia> GetNodeMedia(int nodeId);
    }
}
