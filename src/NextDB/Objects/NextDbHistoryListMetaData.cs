namespace FTM.Data.NextDB.Objects
{
    /// <summary>
    /// The HistoryList table: [1] ActionTitle, [2] ActionDescription, [3] ChangedObjectID,
    /// [4] ChangedObjectType (a HistoryEntryType), [5] HistoryDate (UTC).
    /// </summary>
    public static class NextDbHistoryListMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("HistoryList", 21,
            "ActionTitle:s", "ActionDescription:s", "ChangedObjectID:i", "ChangedObjectType:i", "HistoryDate:t");
    }
}
