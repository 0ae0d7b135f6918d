/*
 * Declares a web link as a named URL with an identity and an owner.
 */
namespace TaldaTor.Shared.Interfaces
{
    /// <summary>A web link.</summary>
    public interface IWebLink : IIdentifiable<WebLinkID>, IOwned
    {
        string Name { get; set; }
        string URL { get; set; }
    }
}
