namespace FTM.Data.NextDB.Objects
{
    /// <summary>
    /// The FactType table: the labels of a fact type, its class (FactTypeInfo bits, plus
    /// FactTypeClass bits), its GEDCOM tag and its sentence template. Ids below 1000 are the
    /// built-in types; the types a user adds get ids from 1000 up.
    /// </summary>
    public static class NextDbFactTypeMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("FactType", 17,
            "Name:s", "ShortName:s", "Abbreviation:s", "Tag:s", "FactClass:i", "SentenceFormat:s", "ChangeDate:i");
    }
}
