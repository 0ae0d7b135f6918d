/*
 * Creates, looks up and counts note rows that belong to an owning record, found by the owner's
 * table id and row id. New notes are linked to their owner and saved at once. NoteSaved passes
 * handlers straight to the base manager's Saved event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FTM.Data.DB;
using FTM.Data.NextDB.Objects;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>The Note table: [1] LinkID (owner), [2] LinkTableID, [3] NoteText, [4] Category (note type), [5] Private.</summary>
    public class DbNoteManager : DbDataManager<NextDbNote>, IDbNoteManager
    {
        public DbNoteManager(FtmDatabaseNext database)
            : base(database, NextDbNoteMetaData.Table)
        {
        }

        protected override NextDbRecord NewRecordObject() => new NextDbNote(this);

        public event EventHandler<DataEventArgs> NoteSaved
        {
            add => Saved += value;
            remove => Saved -= value;
        }

        public int ObjectsCount => Count;

        public IDbNote CreateNote(IDbDataObject owner, string category)
        {
            // Saved right away, so the returned note already exists in the table with only its
            // owner and category set.
            NextDbNote note = Create();
            note.SetOwner(owner);
            note.Category = category;
            note.Save();
            return note;
        }

        IDbNote IDbNoteManager.Get(int id) => Get(id);

        IList<IDbNote> IDbNoteManager.GetAll() => GetAll().Cast<IDbNote>().ToList();

        public IList<IDbNote> GetNotes(IDbDataObject owner)
        {
            // An owner with an ID of 0 or less cannot own stored notes, so no query is run and a
            // new empty list is returned instead of null.
            if (owner == null || owner.ID <= 0) return new List<IDbNote>();
            return Where("LinkTableID = @p0 AND LinkID = @p1", NextDbOwnedRecord.TableIdOf(owner), owner.ID).Cast<IDbNote>().ToList();
        }

        public int GetNotesCount(IDbDataObject owner, bool includeEmpty)
        {
            if (owner == null || owner.ID <= 0) return 0;
            // With includeEmpty false, notes whose text is NULL or '' are left out: three notes,
            // one of them blank, count 3 or 2.
            return CountWhere("LinkTableID = @p0 AND LinkID = @p1" + (includeEmpty ? "" : " AND NoteText IS NOT NULL AND NoteText <> ''"),
                NextDbOwnedRecord.TableIdOf(owner), owner.ID);
        }
    }
}
