using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared.Data
{
    /// <summary>The data of a master source.</summary>
    public class MasterSourceData
    {
        public SourceID ID { get; set; }
        public SourceID PID { get; set; }
        public string Title { get; set; }
        public string Author { get; set; }
        public string PublisherName { get; set; }
        public string PublisherLocation { get; set; }
        public string PublishDate { get; set; }
        public string CallNumber { get; set; }
        public string Comment { get; set; }
        /// <summary>Record id of the repository; 0 for none.</summary>
        public int RepositoryID { get; set; }
    }
}
