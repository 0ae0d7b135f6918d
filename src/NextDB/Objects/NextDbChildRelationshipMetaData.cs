namespace FTM.Data.NextDB.Objects
{
    /// <summary>
    /// The ChildRelationship table: [1] PersonID (the child), [2] RelationshipID (the parents),
    /// [3] Nature1 and [4] Nature2 (the child's relationship with Person1 and Person2, a
    /// RelationshipNature as a number), [5] Preferred (the child's preferred parents),
    /// [6] ChildOrder (the child's place among the children, 0 for none).
    /// </summary>
    public static class NextDbChildRelationshipMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("ChildRelationship", 4,
            "PersonID:i", "RelationshipID:i", "Nature1:i", "Nature2:i", "Preferred:b", "ChildOrder:i", "ChangeDate:i");
    }
}
