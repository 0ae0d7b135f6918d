/*
 * Manages the notes attached to one owning record and wraps them as note objects through the base
 * class's cached Inflate, always passing the container as owner. Creating a note asks the note
 * manager for a record whose category is the note type's numeric string, then copies text and
 * privacy into it and saves. Deleting snapshots the note's data and then removes the record.
 * Attaching refuses a second note of the same type, and detaching always throws outside read-only
 * mode. A subscription to the note-saved event evicts cached notes once they are deleted, and
 * Dispose(true) removes it.
 */
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;
using FTM.Shared;
using FTM.Shared.Interfaces;
using TaldaTor.Shared.Interfaces;

using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FTM.Data
{
    /// <summary>
    /// FTM's implementation for the INoteManager interface
    /// </summary>
    /// <typeparam name="DBT">The DBT of the object that owns this NoteManager</typeparam>
    internal class FtmNoteManager<DBT> : MyFamily.Shared.NoteManager, IEditableObject, IFtmNoteManager
        where DBT : IDbDataObject
    {
        #region members
        private readonly BaseManaged23<DBT> _container;
        private readonly IManagersProvider _managersProvider;
        private readonly IDbNoteManager _noteManager;

        #endregion // members

        #region ctor / dispose

        public FtmNoteManager(BaseManaged23<DBT> container, IDbNoteManager noteManager, IManagersProvider managersProvider)
            : base(CacheFactory.CreateDefaultCache<INote>())
        {
            _container = container;
            _noteManager = noteManager;
            _managersProvider = managersProvider;
            WeakEventManagerHelper.AddHandler<IDbNoteManager, DataEventArgs>(_noteManager, "NoteSaved", DB_NoteSaved);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                WeakEventManagerHelper.RemoveHandler<IDbNoteManager, DataEventArgs>(_noteManager, "NoteSaved", DB_NoteSaved);
            }
            base.Dispose(disposing);
        }

        private void DB_NoteSaved(object sender, DataEventArgs e)
        {
            // remove from cache if delete
            if (e.NewValues == null)
            {
                // Only deletions are handled here: the deleted note's cache entry is removed and,
                // if disposable, disposed. Without a cache nothing is done.
                string key = (Cache == null) ? null : GetCacheKey((NoteID)e.Data.ID);
                if (key != null)
                {
                    (Cache.Remove(key) as IDisposable)?.Dispose();
                }
            }

        }
        #endregion
        // ------------------------ CRUD ---------------------------------------------

        #region private methods
        protected override INote InnerCreate(MyFamily.Shared.Interfaces.NoteData data)
        {
            // handle the case when read only is set
            if (_managersProvider.CheckReadOnly())
            {
                return null;
            }

            // Null data produces category "0". Otherwise the type's integer value is written in
            // "D" format, so a type with value 3 becomes "3".
            IDbNote dbNote = _noteManager.CreateNote(_container.Record, data == null ? "0" : ((int)data.Type).ToString("D"));
            // A null record from the note manager aborts creation with null.
            if (dbNote == null)
            {
                return null;
            }

            // The category is written again here along with text and privacy, followed by a save.
            // When data is null the helper returns immediately and leaves the record as created.
            InitializeDbNoteWithNoteData(dbNote, data);

            return Inflate((NoteID)dbNote.ID, dbNote);
        }

        protected override MyFamily.Shared.Interfaces.NoteData InnerDelete(INote item)
        {
            // handle the case when read only is set
            if (_managersProvider.CheckReadOnly())
            {
                return null;
            }

            FtmNote ftmNote = (FtmNote)item;

            NoteData oldNoteData = new NoteData();
            // The snapshot is taken before Remove so that the returned data still holds the
            // deleted note's text, type and privacy.
            InitializeNoteDataWithDbNote(oldNoteData, ftmNote.Record);

            ftmNote.Record.Remove();

            return oldNoteData;

        }

        protected override IList<INote> InnerGetAll()
        {
            return new List<IDbNote>(_managersProvider.NextDB.DbNoteManager.GetNotes(_container.Record))
                .ConvertAll(dbNote => Inflate((NoteID)dbNote.ID, dbNote));
        }

        protected override INote InnerGet(NoteID id)
        {
            INote retVal = null;
            // Any note with this ID is inflated with the container as its owner; no check against
            // the container's notes is made here.
            IDbNote dbNote = _noteManager.Get((int)id);
            if (dbNote != null)
            {
                retVal = Inflate((NoteID)dbNote.ID, dbNote);
            }
            return retVal;
        }
        #endregion

        #region protected methods
        public override INote Attach(INote item)
        {
            // handle the case when read only is set
            if (_managersProvider.CheckReadOnly())
            {
                return null;
            }

            // Each container may hold at most one note per type, so attaching a duplicate type
            // throws before the record changes.
            if ((_container as INoteContainer).Notes.Find(item.Type) != null)
            {
                throw new InvalidOperationException("Container already has a note of this type");
            }

            IDbNote dbNote = ((FtmNote)item).Record;
            // Attaching the note record to the container's record comes before inflating, so the
            // returned note already belongs to the container.
            dbNote.Attach(_container.Record);

            return Inflate((NoteID)dbNote.ID, dbNote);
        }

        public override INote Detach(INote item)
        {
            // handle the case when read only is set
            if (_managersProvider.CheckReadOnly())
            {
                return null;
            }

            // In read-only mode Detach returns null; otherwise it always throws.
            throw new InvalidOperationException("cannot detach notes");
        }

        protected override INote InnerInflate(NoteID id, object dbObj)
        {
            // The container is passed as owner so that FtmNote never has to look its owner up.
            return new FtmNote(_managersProvider, dbObj as IDbNote, _container);
        }

        /// <summary>
        /// Support for <see cref="IEditableObject"/>: placeholder method BeginEdit()
        /// </summary>
        void IEditableObject.BeginEdit()
        {
        }

        /// <summary>
        /// Support for <see cref="IEditableObject"/>: placeholder method CancelEdit()
        /// </summary>
        void IEditableObject.CancelEdit()
        {
        }

        /// <summary>
        /// Support for <see cref="IEditableObject"/>: placeholder method EndEdit()
        /// </summary>
        void IEditableObject.EndEdit()
        {
        }
        #endregion

        #region public methods
        /// <summary>
        /// Returns dest untouched when either argument is null. The category is always overwritten,
        /// text only when src.Text is not null, and privacy always. The record is saved before it
        /// is returned.
        /// </summary>
        public static IDbNote InitializeDbNoteWithNoteData(IDbNote dest, MyFamily.Shared.Interfaces.NoteData src)
        {
            if (dest == null || src == null)
            {
                return dest;
            }

            dest.Category = ((int)src.Type).ToString("D");
            if (src.Text != null)
            {
                dest.Text = src.Text;
            }

            dest.Private = src.IsPrivate;
            dest.Save();
            return dest;
        }

        /// <summary>
        /// Reverse of the helper above. An empty category maps to Untagged, and a category that is
        /// neither a NoteType name nor a number makes Enum.Parse throw.
        /// </summary>
        public static MyFamily.Shared.Interfaces.NoteData InitializeNoteDataWithDbNote(MyFamily.Shared.Interfaces.NoteData dest, IDbNote src)
        {
            dest.ID = (NoteID)src.ID;
            dest.Text = src.Text;
            dest.Type = string.IsNullOrEmpty(src.Category) ? NoteType.Untagged : (NoteType)Enum.Parse(typeof(NoteType), src.Category);
            dest.IsPrivate = src.Private;

            return dest;
        }

        public override int Count
        {
            get
            {
                // Passes true where NotEmptyNotesCount passes false. A missing provider, NextDB or
                // note manager gives 0.
                return _managersProvider?.NextDB?.DbNoteManager?.GetNotesCount(_container.Record, true) ?? 0;
            }
        }

        /// <summary>
        /// Returns the count of notes that aren't empty
        /// </summary>
        public int NotEmptyNotesCount
        {
            get
            {
                return _managersProvider?.NextDB?.DbNoteManager?.GetNotesCount(_container.Record, false) ?? 0;
            }
        }
        #endregion //public methods
    }
}
