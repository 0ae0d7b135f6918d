using System;

namespace FTM.Data.DB
{
    /// <summary>One entry of the tree's change history.</summary>
    public interface IDbHistoryList : IDbDataObject
    {
        /// <summary>The history title (a command-description node string or plain text).</summary>
        string ActionTitle { get; }

        string ActionDescription { get; }

        int ChangedObjectID { get; }

        /// <summary>The HistoryEntryType of the changed object, as a number.</summary>
        int ChangedObjectType { get; }

        /// <summary>When the change was made (UTC).</summary>
        DateTime HistoryDate { get; }
    }
}
