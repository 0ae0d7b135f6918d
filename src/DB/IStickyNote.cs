using System;

namespace FTM.Data.DB
{
    /// <summary>A sticky note on a person, as the application shows it.</summary>
    public interface IStickyNote
    {
        int ID { get; }

        /// <summary>The person the note is on (-1 when none).</summary>
        long PersonID { get; set; }

        string PersonName { get; set; }

        /// <summary>The note's id in the sharing service.</summary>
        string NoteID { get; set; }

        string Text { get; set; }

        /// <summary>The author's display name.</summary>
        string Author { get; set; }

        string AuthorEmail { get; set; }

        string AuthorID { get; set; }

        /// <summary>The author's own person in the tree, if known.</summary>
        long? AuthorPersonID { get; set; }

        DateTime Date { get; set; }

        ProcessingStatus Status { get; set; }

        bool IsDeleted { get; set; }

        bool IsLiked { get; set; }

        /// <summary>True while local changes still wait for the sync.</summary>
        bool PendingChanges { get; set; }
    }
}
