using System;

namespace FTM.Data.DB
{
    /// <summary>A row of the StickyNote table.</summary>
    public interface IDbStickyNote : IDbDataObject
    {
        /// <summary>The person the note is on; null when it is on nobody.</summary>
        long? PersonID { get; }

        string PersonName { get; set; }

        string NoteID { get; }

        string Text { get; }

        /// <summary>The author's e-mail address.</summary>
        string CreatorEmail { get; }

        /// <summary>The author's display name.</summary>
        string CreatorAlias { get; }

        string AuthorID { get; }

        long? AuthorPersonID { get; }

        /// <summary>When the author wrote the note (UTC).</summary>
        DateTime CreateDate { get; }

        ProcessingStatus ProcessingStatus { get; set; }

        bool IsDeleted { get; }

        bool IsLiked { get; }

        bool PendingChanges { get; }
    }
}
