using System.Collections.Generic;
using FTM.Data.DB;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The tags attached to rows.</summary>
    public interface IDbTagLinkManager
    {
        /// <summary>Attaches the tag to the row (once) and saves the link.</summary>
        IDbTagLink AttachTag(IDbDataObject row, IDbTag tag);

        /// <summary>Deletes the links of the tag to the row.</summary>
        void DetachTag(IDbDataObject row, IDbTag tag);

        /// <summary>Whether the tag is attached to any row.</summary>
        bool HasAssociatedObject(IDbTag tag);

        /// <summary>The rows of the table tableId (a LinkTableID) that have the tag, in id order.</summary>
        IList<T> GetAssociatedObjects<T>(IDbTag tag, int tableId) where T : class, IDbDataObject;

        /// <summary>Whether the row id of the table tableId has the tag.</summary>
        bool IsIdPresentAmongAssociatedObjects(IDbTag tag, int tableId, int id);
    }
}
