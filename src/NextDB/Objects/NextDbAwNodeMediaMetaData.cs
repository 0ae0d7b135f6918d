namespace FTM.Data.NextDB.Objects
{
    /// <summary>The AwNodeMedia table: the files of an album-walk node (names under the media folder's Albums).</summary>
    public static class NextDbAwNodeMediaMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("AwNodeMedia", 26,
            "NodeID:i", "FileName:s");
    }
}
