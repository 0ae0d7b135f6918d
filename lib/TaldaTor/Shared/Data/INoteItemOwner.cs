using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared.Data
{
    /// <summary>The holder of a note: its kind, and the one object of that kind (the others are null).</summary>
    public interface INoteItemOwner
    {
        NoteOwner NoteOwner { get; }
        IPerson Person { get; }
        IRelationship Relationship { get; }
        IFact Fact { get; }
        IMedia Media { get; }
        ICitation Source { get; }
        IPlace Place { get; }
    }
}
