/*
 * Carries a note's id, category, text and privacy flag as settable properties, either left empty
 * or copied from an INote.
 */
using System;

namespace TaldaTor.Shared.Interfaces
{
    /// <summary>The data of a note.</summary>
    public class NoteData
    {
        public NoteData() { }

        /// <summary>A copy of a note's data.</summary>
        public NoteData(INote note)
        {
            // Fails at once with the argument name, instead of with a NullReferenceException on
            // the first property read.
            if (note == null) throw new ArgumentNullException(nameof(note));
            ID = note.ID;
            Type = note.Type;
            Text = note.Text;
            IsPrivate = note.IsPrivate;
        }

        public NoteID ID { get; set; }
        public NoteType Type { get; set; }
        public string Text { get; set; }
        public bool IsPrivate { get; set; }
    }
}
