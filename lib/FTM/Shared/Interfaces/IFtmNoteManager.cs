namespace FTM.Shared.Interfaces
{
    /// <summary>Marks the note manager of an FTM object (the notes of a person, fact, media item...).</summary>
    public interface IFtmNoteManager
    {
    }
}
