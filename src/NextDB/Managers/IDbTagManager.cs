using System;
using System.Collections.Generic;
using FTM.Data.DB;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The tags of the tree; the media and task categories are the tags of those tables.</summary>
    public interface IDbTagManager
    {
        /// <summary>A tag was added, changed or removed.</summary>
        event EventHandler<DataEventArgs> TagSaved;

        /// <summary>Adds and saves a tag for the rows of the table tableId (a LinkTableID).</summary>
        IDbTag CreateTag(int parentId, string name, bool isSystem, int? color, bool emphasize, int tableId);

        IDbTag Get(TagID id);

        /// <summary>The tag of that name (case ignored) for the table tableId, or null.</summary>
        IDbTag GetTag(string name, int tableId);

        /// <summary>The tags for the table tableId, by name.</summary>
        IList<IDbTag> GetAllTags(int tableId);

        /// <summary>The tags attached to the row, by name.</summary>
        IList<IDbTag> GetTags(IDbDataObject row);

        int GetTagsCount(IDbDataObject row);

        /// <summary>Deletes the tag and its links.</summary>
        void RemoveObject(IDbDataObject tag);
    }
}
