namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Category of a note; the name is stored as the note's category text (Untagged = none).</summary>
    public enum NoteType
    {
        Untagged = 0,
        Person = 1,
        Research = 2,
    }
}
