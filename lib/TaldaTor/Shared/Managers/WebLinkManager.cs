using TaldaTor.Shared.Interfaces;

namespace TaldaTor.Shared
{
    /// <summary>The web links of an owner.</summary>
    public abstract class WebLinkManager : Manager2<WebLinkID, IWebLink, WebLinkData>
    {
        protected WebLinkManager(MyCache<IWebLink> cache) : base(cache)
        {
        }
    }
}
