namespace FTM.Data.NextDB.Objects
{
    /// <summary>
    /// The Fact table: [1] LinkID (the owner's id), [2] LinkTableID (the owner's table: Person,
    /// Relationship or Place), [3] FactTypeID, [4] Preferred, [5] Private, [6] Date (stored form),
    /// [7] PlaceID, [8] Text (the description; a name fact's "Given /Family/ Suffix"), [9] Status.
    /// </summary>
    public static class NextDbFactMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("Fact", 2,
            "LinkID:i", "LinkTableID:i", "FactTypeID:i", "Preferred:b", "Private:b", "Date:s", "PlaceID:i", "Text:s", "Status:s",
            "ChangeDate:i");
    }
}
