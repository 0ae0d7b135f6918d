using System;

namespace FTM.Shared
{
    /// <summary>One entry of a tree's persistent change history: which object, what was done, when.</summary>
    public class HistoryEntry
    {
        public HistoryEntry(int id, string actionTitle, string description, HistoryEntryType type, DateTime time)
        {
            ID = id;
            ActionTitle = actionTitle;
            Description = description;
            Type = type;
            Time = time;
        }

        /// <summary>The id of the changed object.</summary>
        public int ID { get; }
        public string ActionTitle { get; }
        public string Description { get; }
        public HistoryEntryType Type { get; }
        public DateTime Time { get; }
    }
}
