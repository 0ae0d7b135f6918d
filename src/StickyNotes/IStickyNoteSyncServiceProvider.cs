/*
 * Exposes two sticky note events, one for changed notes and one for a changed count, for
 * subscribers to attach to.
 */
#region Using directives

using System;

using FTM.Data.NextDB.Managers.StickyNotes;

using TaldaTor.Shared.Interfaces;
#endregion

namespace FTM.Data.StickyNotes
{
    public interface IStickyNoteSyncServiceProvider
    {
        event EventHandler<StickyNotesChagedArgs> StickyNotesChaged;

        event EventHandler<StickyNotesCountChagedArgs> StickyNotesCountChaged;

    }
}
