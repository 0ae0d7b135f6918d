namespace FTM.Data.NextDB.Objects
{
    /// <summary>
    /// The PersonExternal table: a person's id in an outside service. [1] PersonID, [2]
    /// ExternalSource (which service, e.g. 5 for Findmypast), [3] ExternalID.
    /// </summary>
    public static class NextDbPersonExternalMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("PersonExternal", 23,
            "PersonID:i", "ExternalSource:i", "ExternalID:s", "ChangeDate:i");
    }
}
