using System;
using System.Collections.Generic;
using FTM.Data.DB;

namespace TaldaTor.Shared
{
    /// <summary>
    /// The sticky notes of a tree (notes that people leave on a person of a shared tree), by record
    /// number. Deleting a note marks it removed; the counts and lists below read the storage.
    /// </summary>
    public abstract class StickyNoteManager : Manager2<int, IStickyNote, StickyNote>
    {
        protected StickyNoteManager(MyCache<IStickyNote> cache) : base(cache)
        {
        }

        /// <summary>Raised when notes of a person were added, changed or deleted.</summary>
        public abstract event EventHandler<StickyNotesUpdatedEventArgs> StickyNotesUpdated;

        /// <summary>Raised when the number of notes of a person changed.</summary>
        public abstract event EventHandler<PersonStickyNoteCountChangedEventArgs> PersonStickyNoteCountChanged;

        /// <summary>Every note (that is not removed).</summary>
        protected override IList<IStickyNote> InnerGetAll() => GetNotes() ?? new List<IStickyNote>();

        protected override bool TryGetID(IStickyNote item, out int id)
        {
            id = item.ID;
            return true;
        }

        public abstract IList<IStickyNote> GetNotes();
        public abstract IList<IStickyNote> GetDeletedStickyNotes();
        public abstract IList<IStickyNote> GetNotesByPersonId(int personId);
        public abstract IList<IStickyNote> GetNotesByPersonIds(IList<int?> personIds);
        public abstract IList<IStickyNote> GetNotesByCreatorEmail(string creatorEmail);

        public abstract int GetStickyNoteCount();
        public abstract int GetStickyNoteCount(StickyNoteProcessingStatus status);
        public abstract int CountStickyNotesByPersonId(int personId);
        public abstract int CountStickyNotesByCreatorEmail(string creatorEmail);
        public abstract int GetDeletedNotesCount();
        public abstract int GetDeletedNotesCountByCreator(string creatorEmail);
        public abstract int GetNotCompletedStickyNoteCountByPersonId(int personId);
        public abstract int GetReadStickyNoteCount();
        public abstract int GetUnreadStickyNoteCount();
        public abstract int GetCompletedStickyNoteCount();
        public abstract int GetUncompletedStickyNoteCount();

        /// <summary>Whether the note was processed; null when it is not known.</summary>
        public abstract bool? GetIsProcessedByStickyNoteId(int stickyNoteId);

        /// <summary>When the author last created a note; null when never.</summary>
        public abstract DateTime? GetLastSNCreationDate(string creatorEmail);

        /// <summary>The ids of the people that have notes.</summary>
        public abstract IList<int> GetStickyNotePersonIDs(bool includeArchived, bool includeUnassigned);

        public abstract IList<string> GetAllCreatorEmails();

        /// <summary>Marks the note read.</summary>
        public abstract void ReadStickyNote(IStickyNote stickyNote);

        /// <summary>Removes every note of a person (whose name the notes keep).</summary>
        public abstract void RemoveAllStickyNotes(long personId, string personName);

        public abstract void RaiseCountChangedEvent(long personId);

        public abstract void RaiseStickyNoteUpdateEvent(StickyNotesUpdatedEventArgs e);
    }
}
