namespace FTM.Data.NextDB.Objects
{
    /// <summary>
    /// The Relationship table: [1] Person1ID (the male slot), [2] Person2ID (the female slot),
    /// [3] Nature and [4] Status (RelationshipNature and RelationshipStatus as numbers),
    /// [5] Person1Order and [6] Person2Order (the relationship's place among each partner's
    /// relationships, 0 for none).
    /// </summary>
    public static class NextDbRelationshipMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("Relationship", 3,
            "Person1ID:i", "Person2ID:i", "Nature:i", "Status:i", "Person1Order:i", "Person2Order:i", "ChangeDate:i");
    }
}
