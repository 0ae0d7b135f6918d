/*
 * Wraps one StickyNote row, mapping columns 1 to 14 onto the note's text, person, creator and
 * author fields, flags, status and two dates. Nullable ids are cast straight from the raw Data
 * array, while flags, status and text go through the base record's typed accessors.
 */
using System;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A sticky note row.</summary>
    public class NextDbStickyNote : NextDbRecord, IDbStickyNote
    {
        internal NextDbStickyNote(DbStickyNoteManager manager)
            : base(manager)
        {
        }

        public long? PersonID
        {
            // A null column gives null; otherwise the value must already be a boxed long, as
            // NextDbTable.FromDb returns for an "l" column, because unboxing a boxed int to long?
            // throws.
            get => (long?)Data[1];
            set => Set(1, value);
        }

        public string PersonName
        {
            get => GetString(2);
            set => Set(2, value);
        }

        public string NoteID
        {
            get => GetString(3);
            set => Set(3, value);
        }

        public string Text
        {
            get => GetString(4);
            set => Set(4, value);
        }

        public string CreatorEmail
        {
            get => GetString(5);
            set => Set(5, value);
        }

        public string CreatorAlias
        {
            get => GetString(6);
            set => Set(6, value);
        }

        public string AuthorID
        {
            get => GetString(7);
            set => Set(7, value);
        }

        public long? AuthorPersonID
        {
            get => (long?)Data[8];
            set => Set(8, value);
        }

        /// <summary>The author deleted the note (not this row's deletion).</summary>
        public new bool IsDeleted
        {
            // The new modifier hides the base record's IsDeleted, so code holding this row through
            // its base type reads the base member, not column 9.
            get => GetBool(9);
            set => Set(9, value);
        }

        public bool IsLiked
        {
            get => GetBool(10);
            set => Set(10, value);
        }

        public bool PendingChanges
        {
            get => GetBool(11);
            set => Set(11, value);
        }

        public ProcessingStatus ProcessingStatus
        {
            // Stored as a plain int and cast back with no check, so an undefined number reads as
            // an undeclared ProcessingStatus value.
            get => (ProcessingStatus)GetInt(12);
            set => Set(12, (int)value);
        }

        public DateTime CreateDate
        {
            // Through NextDbTable.ToDb a date is written as UTC ticks, and FromDb returns it with
            // DateTimeKind.Utc, so a local time set here reads back as UTC.
            get => Get<DateTime>(13);
            set => Set(13, value);
        }

        public DateTime AddedDate
        {
            get => Get<DateTime>(14);
            set => Set(14, value);
        }
    }
}
