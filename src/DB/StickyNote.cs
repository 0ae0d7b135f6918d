/*
 * Holds one sticky note's values as plain properties; the id is fixed when the object is made, and
 * every other value can be set later with no check or save.
 */
using System;

namespace FTM.Data.DB
{
    /// <summary>The values of one sticky note (see IStickyNote); LoadData fills it from its row.</summary>
    public class StickyNote : IStickyNote
    {
        public StickyNote(int id)
        {
            ID = id;
        }

        public int ID { get; }
        public long PersonID { get; set; }
        public string PersonName { get; set; }
        public string NoteID { get; set; }
        public string Text { get; set; }
        public string Author { get; set; }
        public string AuthorEmail { get; set; }
        public string AuthorID { get; set; }
        /// <summary>
        /// Unlike PersonID this is nullable, so an author without a known person stays null.
        /// </summary>
        public long? AuthorPersonID { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        /// A new object starts at NotProcessed, the enum's zero value.
        /// </summary>
        public ProcessingStatus Status { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsLiked { get; set; }
        public bool PendingChanges { get; set; }
    }
}
