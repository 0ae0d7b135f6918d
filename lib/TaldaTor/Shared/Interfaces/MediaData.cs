using FTM.Shared;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>The data of a media item.</summary>
    public class MediaData
    {
        public MediaID ID { get; set; }
        public MediaID PID { get; set; }
        public string Filename { get; set; }
        public FileTypeEnum FileType { get; set; }
        public string Caption { get; set; }
        public string Date { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public bool IsPrivate { get; set; }
        /// <summary>Record id of the folder holding the item.</summary>
        public int ParentID { get; set; }
    }
}
