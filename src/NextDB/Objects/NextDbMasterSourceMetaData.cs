namespace FTM.Data.NextDB.Objects
{
    /// <summary>
    /// The MasterSource table: [1] Title, then the fixed fields, the repository, the template id
    /// (SourceType) and the template field values serialized as JSON (TemplateData).
    /// </summary>
    public static class NextDbMasterSourceMetaData
    {
        public static readonly NextDbTable Table = new NextDbTable("MasterSource", 6,
            "Title:s", "Author:s", "PublisherName:s", "PublisherLocation:s", "PublishDate:s", "CallNumber:s", "Comments:s",
            "RepositoryID:i", "SourceType:i", "TemplateData:s", "PID:s");
    }
}
