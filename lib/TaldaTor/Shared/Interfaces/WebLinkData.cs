namespace TaldaTor.Shared.Interfaces
{
    /// <summary>The data of a web link.</summary>
    public class WebLinkData
    {
        public WebLinkID ID { get; set; }
        public string Name { get; set; }
        public string URL { get; set; }
    }
}
