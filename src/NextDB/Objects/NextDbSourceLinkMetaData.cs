namespace FTM.Data.NextDB.Objects
{
    /// <summary>
    /// The SourceLink table (citation links): [1] LinkID (the owner's id), [2] LinkTableID (the
    /// owner's table), [3] SourceID (the citation), then the citation's rating for that owner.
    /// </summary>
    public static class NextDbSourceLinkMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("SourceLink", 8,
            "LinkID:i", "LinkTableID:i", "SourceID:i", "Stars:i", "Justification:s", "CalcFlags:i", "Calculated:b");
    }
}
