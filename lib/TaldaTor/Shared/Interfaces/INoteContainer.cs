namespace TaldaTor.Shared.Interfaces
{
    /// <summary>An object that owns notes. (Its member Notes (NoteManager) comes with the domain managers.)</summary>
    public interface INoteContainer
    {
    }
}
