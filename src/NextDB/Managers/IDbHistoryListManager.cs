using System;
using System.Collections.Generic;
using FTM.Data.DB;
using FTM.Shared;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The tree's change history, newest entry first.</summary>
    public interface IDbHistoryListManager
    {
        /// <summary>Every entry, newest first.</summary>
        IList<IDbHistoryList> GetAll();

        void AddHistoryItem(int id, string title, string description, HistoryEntryType type, DateTime time);

        /// <summary>Removes the entries of that object; returns how many were removed.</summary>
        int RemoveHistoryItem(int id, HistoryEntryType type);

        /// <summary>Removes the newest entry; false when the history is empty.</summary>
        bool RemoveTopHistoryItem();
    }
}
