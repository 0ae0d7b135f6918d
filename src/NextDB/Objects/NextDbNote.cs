/*
 * Wraps one Note row of an owner; LinkID and NoteText are aliases of the base link id and of Text.
 */
using FTM.Data.DB;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.NextDB.Objects
{
    /// <summary>A note of an owner row.</summary>
    public class NextDbNote : NextDbOwnedRecord, IDbNote
    {
        internal NextDbNote(DbNoteManager manager)
            : base(manager)
        {
        }

        public int LinkID => LinkId;

        public string NoteText => Text;

        public string Text
        {
            get => GetString(3);
            set => Set(3, value);
        }

        public string Category
        {
            get => GetString(4);
            set => Set(4, value);
        }

        public bool Private
        {
            get => GetBool(5);
            set => Set(5, value);
        }

        public void Attach(IDbDataObject owner)
        {
            // Unlike SetOwner alone, Attach saves the row at once, so the new owner is stored.
            SetOwner(owner);
            Save();
        }

        public void Remove() => Manager.RemoveObject(this);
    }
}
