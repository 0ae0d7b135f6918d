namespace FTM.Data.NextDB.Objects
{
    /// <summary>The Publication table: the description of a book, chart or report and its XML content.</summary>
    public static class NextDbPublicationMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("Publication", 22,
            "Name:s", "Type:s", "Category:i", "Attributes:i", "Context:i", "Xml:s", "Size:i", "CreateDate:t", "ModifyDate:t");
    }
}
