/*
 * A master source has a SourceID, the same id type citations use, plus its bibliographic fields
 * and the repository that holds it. ICitation.Master points to one of these.
 */
namespace TaldaTor.Shared.Interfaces
{
    /// <summary>A master source (book, record set, web site...).</summary>
    public interface IMasterSource : IIdentifiable<SourceID>
    {
        SourceID PID { get; }
        string Title { get; set; }
        string Author { get; set; }
        string PublisherName { get; set; }
        string PublisherLocation { get; set; }
        string PublishDate { get; set; }
        string CallNumber { get; set; }
        string Comment { get; set; }
        IRepository Repository { get; set; }
    }
}
