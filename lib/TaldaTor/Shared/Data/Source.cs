/*
 * Builds a master source in memory, either from MasterSourceData or by setting properties one by
 * one. It gives its display text through the shared SourceFormatInfo, in the same way as a stored
 * source.
 */
using System;
using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared.Data
{
    /// <summary>A master source that is not stored, made from its data and formatted like a stored one.</summary>
    public class Source : IMasterSource
    {
        /// <summary>
        /// For object initialisers; every property starts unset.
        /// </summary>
        public Source() { }

        public Source(MasterSourceData data)
        {
            // Null data throws; otherwise both ids and all the text fields are copied over.
            if (data == null) throw new ArgumentNullException(nameof(data));
            ID = data.ID;
            PID = data.PID;
            Title = data.Title;
            Author = data.Author;
            PublisherName = data.PublisherName;
            PublisherLocation = data.PublisherLocation;
            PublishDate = data.PublishDate;
            CallNumber = data.CallNumber;
            Comment = data.Comment;
        }

        public SourceID ID { get; set; }
        public SourceID PID { get; set; }
        public string Title { get; set; }
        public string Author { get; set; }
        public string PublisherName { get; set; }
        public string PublisherLocation { get; set; }
        public string PublishDate { get; set; }
        public string CallNumber { get; set; }
        public string Comment { get; set; }
        public IRepository Repository { get; set; }

        /// <summary>
        /// Uses the default format with no provider, so the result is the standard display form.
        /// </summary>
        public override string ToString() => SourceFormatInfo.Default.Format(null, this, null);
    }
}
