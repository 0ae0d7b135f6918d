/*
 * The citation shape that CitationData copies from: the cited master source plus the citation's
 * own text, location and link.
 */
namespace TaldaTor.Shared.Interfaces
{
    /// <summary>A citation of a master source.</summary>
    public interface ICitation : IIdentifiable<SourceID>
    {
        SourceID PID { get; }
        IMasterSource Master { get; set; }
        string CitationText { get; set; }
        string Location { get; set; }
        string Url { get; set; }
    }
}
