namespace FTM.Shared.AlbumWalk
{
    /// <summary>What an album-walk node shows.</summary>
    public enum AlbumWalkNodeType
    {
        Text,
        Image,
        AWTap
    }
}
