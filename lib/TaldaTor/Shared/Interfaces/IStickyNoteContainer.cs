namespace TaldaTor.Shared.Interfaces
{
    /// <summary>An object that sticky notes are attached to, by person id.</summary>
    public interface IStickyNoteContainer
    {
        int PersonId { get; }

        /// <summary>Removes every sticky note of the person.</summary>
        void RemoveAllStickyNotes();
    }
}
