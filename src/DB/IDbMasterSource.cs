using System;
using System.Collections.Generic;

namespace FTM.Data.DB
{
    /// <summary>
    /// A master source row. SourceType 0 is a source with the fixed fields (Title, Author,
    /// Publisher...); any other value is the id of the source template whose field values are
    /// TemplateData.
    /// </summary>
    public interface IDbMasterSource : IDbDataObject
    {
        /// <summary>The persistent id shared with other copies of the tree; Guid.Empty for none.</summary>
        Guid PID { get; set; }

        string Title { get; set; }

        string Author { get; set; }

        string PublisherName { get; set; }

        string PublisherLocation { get; set; }

        string PublishDate { get; set; }

        string CallNumber { get; set; }

        string Comments { get; set; }

        /// <summary>Record id of the repository; 0 for none.</summary>
        int RepositoryID { get; set; }

        /// <summary>The repository row, or null.</summary>
        IDbRepository Repository { get; }

        int SourceType { get; set; }

        /// <summary>The template field values; null when none are stored. The getter returns the same array until the row changes.</summary>
        object[] TemplateData { get; set; }

        /// <summary>The citations of this master source, in id order.</summary>
        IList<IDbSource> AssociatedSources { get; }

        /// <summary>The media files linked directly to this master source.</summary>
        IList<IDbMediaFile> MediaFiles { get; }
    }
}
