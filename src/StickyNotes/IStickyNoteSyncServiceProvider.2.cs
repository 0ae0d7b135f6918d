/*
 * Exposes two events, one for sticky note changes and one for changes in their count, each with
 * its own argument type.
 */
using System;

using FTM.Data.NextDB.Managers.StickyNotes;

namespace FTM.Data.StickyNotes
{
    public interface IStickyNoteSyncServiceProvider
    {
        event EventHandler<StickyNotesChagedArgs> StickyNotesChaged;

        event EventHandler<StickyNotesCountChagedArgs> StickyNotesCountChaged;
    }
}
