namespace FTM.Shared
{
    /// <summary>What a change-history entry is about.</summary>
    public enum HistoryEntryType
    {
        Tree = 0,
        Person = 1,
        Place = 2,
        Media = 3,
        Source = 4,
    }
}
