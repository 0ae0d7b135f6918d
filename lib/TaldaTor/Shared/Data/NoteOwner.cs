namespace TaldaTor.Shared.Data
{
    /// <summary>The kind of object a note belongs to.</summary>
    public enum NoteOwner
    {
        Person,
        Relationship,
        Fact,
        Media,
        Source,
        Place,
    }
}
