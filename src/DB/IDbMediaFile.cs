using System;
using System.Collections.Generic;
using System.Drawing;
using TaldaTor.Shared.Interfaces;

namespace FTM.Data.DB
{
    /// <summary>A media file or a media folder (album) of the tree.</summary>
    public interface IDbMediaFile : IDbDataObject
    {
        bool IsValid { get; }

        /// <summary>The path of the file (absolute, or relative to the tree's media folder).</summary>
        string FileName { get; set; }

        string Caption { get; set; }

        string Description { get; set; }

        /// <summary>The date of the picture, as stored date text.</summary>
        string FileDate { get; set; }

        bool IsPrivate { get; set; }

        /// <summary>The folder that holds this media (0: the top level).</summary>
        int ParentID { get; set; }

        /// <summary>The persistent id (a Guid) of the media.</summary>
        MediaID PID { get; }

        /// <summary>The kind of file, a FileTypeEnum value.</summary>
        int FileType { get; }

        bool IsFolder { get; }

        /// <summary>The thumbnail image, stored as PNG bytes; null when there is none.</summary>
        Image Thumbnail { get; set; }

        long? WatermarkId { get; set; }

        /// <summary>The stored hash of the file's content; null when none is known.</summary>
        string FileHash { get; }

        DateTime FileModifiedTime { get; set; }

        /// <summary>The media whose folder is this one.</summary>
        IList<IDbMediaFile> ChildMedia { get; }

        /// <summary>The people the media is attached to directly.</summary>
        IList<IDbPerson> AssociatedPeople { get; }

        /// <summary>The people the media is attached to directly or through their facts and families.</summary>
        IList<IDbPerson> AllAssociatedPeople { get; }

        /// <summary>The citations the media is attached to.</summary>
        IEnumerable<IDbSource> AssociatedSources { get; }

        /// <summary>Every link that attaches this media to an owner.</summary>
        IEnumerable<IDbMediaLink> MediaLinks { get; }

        /// <summary>The file on disk changed: drops the thumbnail, marks the hash stale and saves.</summary>
        void MediaFileContentChanged();

        /// <summary>Sets the creation date to now (UTC) and saves.</summary>
        void MediaItemUpdateCreationDateToNowUtc();
    }
}
