namespace FTM.Data.NextDB.Objects
{
    /// <summary>The Repository table: [1] Name, then the contact fields.</summary>
    public static class NextDbRepositoryMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("Repository", 10, "Name:s", "Address:s", "Phone:s", "Email:s");
    }
}
