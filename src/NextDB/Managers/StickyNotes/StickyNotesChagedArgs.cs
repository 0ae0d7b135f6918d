using System;
using System.Collections.Generic;
using FTM.Data.DB;

namespace FTM.Data.NextDB.Managers.StickyNotes
{
    /// <summary>The sync stored sticky notes of one person: the rows it added and changed, the ids it deleted.</summary>
    public class StickyNotesChagedArgs : EventArgs
    {
        public long PersonID { get; set; }
        public IList<IDbStickyNote> Added { get; set; }
        public IList<IDbStickyNote> Updated { get; set; }
        public IList<int> DeletedIds { get; set; }
    }

    /// <summary>The sync changed the number of sticky notes of a person.</summary>
    public class StickyNotesCountChagedArgs : EventArgs
    {
        public long PersonID { get; set; }
        public int Count { get; set; }
    }
}
