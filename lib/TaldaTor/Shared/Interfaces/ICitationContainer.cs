namespace TaldaTor.Shared.Interfaces
{
    /// <summary>An object that owns citations. (Its member Citations (CitationManager) comes with the domain managers.)</summary>
    public interface ICitationContainer
    {
    }
}
