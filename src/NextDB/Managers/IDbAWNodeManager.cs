using FTM.Data.DB;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The album-walk nodes of media files.</summary>
    public interface IDbAWNodeManager
    {
        /// <summary>The node of the media; for a media without a stored node, a new empty one (not saved, id 0, no payload).</summary>
        IDbAWNode GetNode(IMedia media);
    }
}
