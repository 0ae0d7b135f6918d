namespace TaldaTor.Shared.Interfaces
{
    /// <summary>The summary of a publication (book, chart, report).</summary>
    public interface IPublicationShortInfo
    {
        string Name { get; set; }
        string Type { get; set; }
        PublicationCategory Category { get; set; }
        PublicationAttributes Attributes { get; set; }
        int Context { get; set; }
        int Size { get; }
    }
}
