namespace TaldaTor.Shared.Interfaces
{
    /// <summary>An object that owns weblinks. (Its member WebLinks (WebLinkManager) comes with the domain managers.)</summary>
    public interface IWebLinkContainer
    {
    }
}
