namespace FTM.Data.DB
{
    /// <summary>What the user has done with a sticky note in this tree.</summary>
    public enum ProcessingStatus
    {
        /// <summary>New: not read yet.</summary>
        NotProcessed = 0,
        Read = 1,
        Completed = 2,
        /// <summary>Deleted in this tree; the row stays for the sync.</summary>
        Removed = 3,
    }

    /// <summary>The states sticky notes are counted by; the values are those of ProcessingStatus.</summary>
    public enum StickyNoteProcessingStatus
    {
        NotProcessed = ProcessingStatus.NotProcessed,
        Read = ProcessingStatus.Read,
        Completed = ProcessingStatus.Completed,
    }
}
