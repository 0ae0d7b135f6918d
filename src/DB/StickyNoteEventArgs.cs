using System;
using System.Collections.Generic;

namespace FTM.Data.DB
{
    /// <summary>Sticky notes of one person were added, changed or deleted.</summary>
    public class StickyNotesUpdatedEventArgs : EventArgs
    {
        public int PersonID { get; set; }
        public IList<IStickyNote> Added { get; set; }
        public IList<IStickyNote> Updated { get; set; }
        public IList<int> DeletedIds { get; set; }
    }

    /// <summary>The number of sticky notes of a person changed.</summary>
    public class PersonStickyNoteCountChangedEventArgs : EventArgs
    {
        public int PersonID { get; set; }
        public int Count { get; set; }
    }
}
