namespace FTM.Data.NextDB.Objects
{
    /// <summary>The Source table (citations): [1] MasterSourceID, then the citation's own fields.</summary>
    public static class NextDbSourceMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("Source", 7,
            "MasterSourceID:i", "PageNumber:s", "Comment:s", "Footnote:s", "Url:s", "PID:s");
    }
}
