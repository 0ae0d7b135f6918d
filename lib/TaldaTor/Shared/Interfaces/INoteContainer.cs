namespace TaldaTor.Shared.Interfaces
{
    /// <summary>An object that owns notes.</summary>
    public interface INoteContainer
    {
        NoteManager Notes { get; }
    }
}
