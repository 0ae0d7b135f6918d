/*
 * Presents one note database record as a note object and keeps the owner it was given instead of
 * looking one up. It listens to the note manager's saved event, and only events whose data ID
 * equals this note's ID reach OnRecordSaved; Dispose(true) removes the listener. The privacy and
 * text setters write to the record and save at once, and in read-only mode they silently do
 * nothing.
 */
using System;
using System.ComponentModel;
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;
using TaldaTor.Shared.Interfaces;
using FTM.Shared;
using FTM.Model;
using TaldaTor.Shared;
using TaldaTor.Shared.Data;

namespace FTM.Data
{
    internal class FtmNote : BaseManaged23<IDbNote>, MyFamily.Shared.Interfaces.INote, IOwned
    {
        // ctor if we already know the owner (no db call must be made, performance-critical!!)
        object _owner;
        private IManagersProvider _managersProvider;

        internal FtmNote(IManagersProvider managersProvider, IDbNote dbNote, object owner) : base(dbNote)
        {
            _owner = owner;
            _managersProvider = managersProvider;
            WeakEventManagerHelper.AddHandler<IDbNoteManager, DataEventArgs>(_managersProvider.NextDB.DbNoteManager, "NoteSaved", DB_NoteSaved);
        }

        private void DB_NoteSaved(object sender, DataEventArgs e)
        {
            // The event fires for every saved note, so this ID check keeps other notes' saves away
            // from this object.
            if (this.ID.Equals(e.Data.ID))
            {
                OnRecordSaved(e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                WeakEventManagerHelper.RemoveHandler<IDbNoteManager, DataEventArgs>(_managersProvider.NextDB.DbNoteManager, "NoteSaved", DB_NoteSaved);
            }
            base.Dispose(disposing);
        }

        MyFamily.Shared.Interfaces.NoteID MyFamily.Shared.Interfaces.IIdentifiable<MyFamily.Shared.Interfaces.NoteID>.ID => (NoteID)this.ID;

        MyFamily.Shared.Interfaces.NoteType MyFamily.Shared.Interfaces.INote.Type
        {
            get
            {
                // A null or empty category reads as Untagged. Otherwise Enum.Parse accepts either
                // a member name or a numeric string, such as the "2" that the note manager writes
                // for a type whose value is 2.
                return ((string.IsNullOrEmpty(Record.Category)) ? NoteType.Untagged : (NoteType)Enum.Parse(typeof(NoteType), Record.Category));
            }
        }


        bool MyFamily.Shared.Interfaces.INote.IsPrivate
        {
            get
            {
                return Record.Private;
            }
            set
            {
                // handle the case when read only is set
                if (_managersProvider.CheckReadOnly())
                {
                    return;
                }
                Record.Private = value;
                // Each assignment saves immediately, so setting text and privacy in turn causes
                // two saves.
                Record.Save();
            }
        }

        string MyFamily.Shared.Interfaces.INote.Text
        {
            get
            {
                return Record.Text;
            }
            set
            {
                // handle the case when read only is set
                if (_managersProvider.CheckReadOnly())
                {
                    return;
                }
                Record.Text = value;
                Record.Save();
            }
        }

        public object Owner => _owner;

        bool IEquatable<INote>.Equals(INote other)
        {
            // Notes are equal when their integer IDs match; comparing with null gives false.
            return ((other == null) ? false : (int)((IIdentifiable<NoteID>)this).ID == (int)other.ID);
        }
    }
}
