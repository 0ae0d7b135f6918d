namespace FTM.Shared.AlbumWalk
{
    /// <summary>A media item that can give its album-walk node (null when it is not an album-walk file).</summary>
    public interface IFtmAwNodeContainer
    {
        IFTMAwNode FtmAwNode { get; }
    }
}
