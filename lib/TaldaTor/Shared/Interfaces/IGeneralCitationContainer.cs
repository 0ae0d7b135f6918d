namespace TaldaTor.Shared.Interfaces
{
    /// <summary>Holds the citations that are not attached to a particular object.</summary>
    public interface IGeneralCitationContainer
    {
    }
}
