/*
 * A media item is a node in a tree of items: ParentId and Parent lead up, and ChildMedia leads
 * down. Each item carries facts about its file (name, hash, modified time, type), descriptive
 * texts, privacy and validity flags, and a thumbnail. It also exposes a Backuper for the file's
 * original and calls to report a changed file or to reset the creation date.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using FTM.Shared;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>A media item (file, folder or cropped view).</summary>
    public interface IMedia : IIdentifiable<MediaID>, ICategorized<string>, INoteContainer
    {
        MediaID PID { get; }
        string Filename { get; set; }
        string FileHash { get; }
        DateTime FileModifiedTime { get; set; }
        FileTypeEnum FileType { get; }
        string Caption { get; set; }
        string Date { get; set; }
        string Description { get; set; }
        string Type { get; set; }
        bool IsPrivate { get; set; }
        bool IsValid { get; }
        bool IsFolder { get; }
        long? WatermarkId { get; set; }
        Image Thumbnail { get; set; }
        int ParentId { get; set; }
        IMedia Parent { get; }
        IList<IMedia> ChildMedia { get; }
        IMediaBackuper Backuper { get; }
        void MediaFileContentChanged();
        void MediaItemUpdateCreationDateToNowUtc();
    }
}
