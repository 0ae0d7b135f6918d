/*
 * Manages the StickyNote table, where notes are never filtered by IsDeleted. "Active" means any
 * ProcessingStatus other than Removed, and "deleted" means Removed. Most queries build a WHERE
 * clause from those fragments, plus @p parameters, and pass it to Where or CountWhere. Notes read
 * the rows as IDbStickyNote lists. A PersonID that is null or not positive counts as unassigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;

namespace FTM.Data.NextDB.Managers
{
    public class DbStickyNoteManager : DbDataManager<NextDbStickyNote>, IDbStickyNoteManager
    {
        /// <summary>
        /// The Removed value is inlined as a number. Callers add further conditions after these
        /// fragments with " AND ".
        /// </summary>
        private static readonly string Active = "ProcessingStatus <> " + (int)ProcessingStatus.Removed;
        private static readonly string Deleted = "ProcessingStatus = " + (int)ProcessingStatus.Removed;

        public DbStickyNoteManager(FtmDatabaseNext db)
            : base(db, NextDbStickyNoteMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbStickyNote(this);

        public int ObjectsCount => Count;

        /// <summary>
        /// The note starts as NotProcessed and is saved before it is returned.
        /// </summary>
        public IDbStickyNote CreateStickyNote(long? personId, string personName, string noteId, string text, string creatorEmail,
            string creatorAlias, string authorId, long? authorPersonId, bool isDeleted, DateTime createDate, DateTime addedDate)
        {
            NextDbStickyNote note = Create();
            note.PersonID = personId;
            note.PersonName = personName;
            note.NoteID = noteId;
            note.Text = text;
            note.CreatorEmail = creatorEmail;
            note.CreatorAlias = creatorAlias;
            note.AuthorID = authorId;
            note.AuthorPersonID = authorPersonId;
            note.IsDeleted = isDeleted;
            note.ProcessingStatus = ProcessingStatus.NotProcessed;
            note.CreateDate = createDate;
            note.AddedDate = addedDate;
            note.Save();
            return note;
        }

        public void SaveDataObject(IDbStickyNote stickyNote) => stickyNote.Save();

        public IList<IDbStickyNote> GetNotes() => Notes(Active);

        public IList<IDbStickyNote> GetDeletedNotes() => Notes(Deleted);

        public IList<IDbStickyNote> GetNotesForPerson(long personId) => Notes(Active + " AND PersonID = @p0", personId);

        /// <summary>
        /// Unlike GetNotesForPerson, this also returns Removed notes.
        /// </summary>
        public IList<IDbStickyNote> GetAllNotesForPerson(long personId) => Notes("PersonID = @p0", personId);

        /// <summary>
        /// A null entry in personIds selects the notes with no person. For example, [3, null]
        /// returns person 3's active notes plus the unassigned ones. Filtering happens in memory
        /// over all active notes.
        /// </summary>
        public IList<IDbStickyNote> GetNotesForPersons(IList<int?> personIds)
        {
            var ids = new HashSet<long>(personIds.Where(id => id.HasValue).Select(id => (long)id.Value));
            bool nobody = personIds.Any(id => !id.HasValue);
            return Notes(Active).Where(n => n.PersonID.HasValue ? ids.Contains(n.PersonID.Value) : nobody).ToList();
        }

        public IList<IDbStickyNote> GetNotesByCreator(string creatorEmail) => Notes(Active + " AND CreatorEmail = @p0", creatorEmail);

        public int GetNotesCount() => CountWhere(Active);

        /// <summary>
        /// Matches by status alone, with no Active filter, and the status goes in as its int value.
        /// </summary>
        public int GetNotesCount(StickyNoteProcessingStatus status) => CountWhere("ProcessingStatus = @p0", (int)status);

        public int GetNotesCountForPerson(long personId) => CountWhere(Active + " AND PersonID = @p0", personId);

        public int GetNotCompletedNotesCountForPerson(long personId) =>
            CountWhere(Active + " AND PersonID = @p0 AND ProcessingStatus <> @p1", personId, (int)ProcessingStatus.Completed);

        public int GetNotesCountByCreator(string creatorEmail) => CountWhere(Active + " AND CreatorEmail = @p0", creatorEmail);

        public int GetDeletedNotesCount() => CountWhere(Deleted);

        public int GetDeletedNotesCountByCreator(string creatorEmail) => CountWhere(Deleted + " AND CreatorEmail = @p0", creatorEmail);

        /// <summary>
        /// These three counts filter only on one status value and do not add the Active fragment.
        /// </summary>
        public int GetReadNotesCount() => CountWhere("ProcessingStatus = @p0", (int)ProcessingStatus.Read);

        public int GetUnreadNotesCount() => CountWhere("ProcessingStatus = @p0", (int)ProcessingStatus.NotProcessed);

        public int GetCompletedStickyNoteCount() => CountWhere("ProcessingStatus = @p0", (int)ProcessingStatus.Completed);

        public DateTime? GetLastSNCreationDate(string creatorEmail)
        {
            object ticks = Scalar("SELECT MAX(CreateDate) FROM [" + Table.TableName + "] WHERE CreatorEmail = @p0", creatorEmail);
            // The largest stored CreateDate is turned back into a DateTime by the table's
            // conversion for that column.
            return (DateTime?)Table.FromDb(Table.IndexOf("CreateDate"), ticks);
        }

        public IList<long> GetStickyNotePersonIDs(bool includeArchived, bool includeUnassigned)
        {
            var result = new List<long>();
            bool unassigned = false;
            // Without includeArchived, only active notes contribute ids.
            string sql = "SELECT DISTINCT PersonID FROM [" + Table.TableName + "]" + (includeArchived ? "" : " WHERE " + Active) + " ORDER BY PersonID";
            using (var cmd = Database.CreateCommand(sql))
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    object value = reader.GetValue(0);
                    // NULL and non-positive ids only mark that unassigned notes exist. For
                    // example, NULL, 4 and 9 give [4, 9, -1] when includeUnassigned is set.
                    long id = value is DBNull ? 0 : Convert.ToInt64(value);
                    if (id > 0) result.Add(id);
                    else unassigned = true;
                }
            }
            if (includeUnassigned && unassigned) result.Add(-1);
            return result;
        }

        public IList<string> GetAllCreatorEmails()
        {
            var result = new List<string>();
            // NULL emails are filtered out in SQL, so every row read has text for GetString.
            using (var cmd = Database.CreateCommand("SELECT DISTINCT CreatorEmail FROM [" + Table.TableName + "] WHERE CreatorEmail IS NOT NULL ORDER BY CreatorEmail"))
            using (var reader = cmd.ExecuteReader())
                while (reader.Read()) result.Add(reader.GetString(0));
            return result;
        }

        private IList<IDbStickyNote> Notes(string where, params object[] args) => Where(where, args).Cast<IDbStickyNote>().ToList();
    }
}
