using System;
using System.Collections.Generic;
using FTM.Data.DB;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>
    /// The StickyNote table. "Deleted" notes are those with ProcessingStatus Removed (kept for the
    /// sync); every other note is active, and the lists and counts without "Deleted" or "All" in
    /// their names cover active notes only.
    /// </summary>
    public interface IDbStickyNoteManager
    {
        int ObjectsCount { get; }

        IDbDataObject GetDataObject(int id);

        /// <summary>Stores a new note and returns its row.</summary>
        IDbStickyNote CreateStickyNote(long? personId, string personName, string noteId, string text, string creatorEmail,
            string creatorAlias, string authorId, long? authorPersonId, bool isDeleted, DateTime createDate, DateTime addedDate);

        void SaveDataObject(IDbStickyNote stickyNote);

        IList<IDbStickyNote> GetNotes();

        IList<IDbStickyNote> GetDeletedNotes();

        IList<IDbStickyNote> GetNotesForPerson(long personId);

        /// <summary>The person's notes, deleted ones included.</summary>
        IList<IDbStickyNote> GetAllNotesForPerson(long personId);

        /// <summary>The notes of these persons; a null id stands for notes on nobody.</summary>
        IList<IDbStickyNote> GetNotesForPersons(IList<int?> personIds);

        IList<IDbStickyNote> GetNotesByCreator(string creatorEmail);

        int GetNotesCount();

        int GetNotesCount(StickyNoteProcessingStatus status);

        int GetNotesCountForPerson(long personId);

        int GetNotCompletedNotesCountForPerson(long personId);

        int GetNotesCountByCreator(string creatorEmail);

        int GetDeletedNotesCount();

        int GetDeletedNotesCountByCreator(string creatorEmail);

        int GetReadNotesCount();

        int GetUnreadNotesCount();

        int GetCompletedStickyNoteCount();

        /// <summary>When the newest note of that author was written; null when the author has none.</summary>
        DateTime? GetLastSNCreationDate(string creatorEmail);

        /// <summary>
        /// The persons that have notes. includeArchived also counts deleted notes; includeUnassigned
        /// adds -1 when some note is on nobody.
        /// </summary>
        IList<long> GetStickyNotePersonIDs(bool includeArchived, bool includeUnassigned);

        IList<string> GetAllCreatorEmails();
    }
}
