namespace FTM.Data.NextDB.Objects
{
    /// <summary>The Place table: [1] the encoded place name, [2] the short (display) name.</summary>
    public static class NextDbPlaceMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("Place", 5, "Name:s", "DisplayName:s");
    }
}
