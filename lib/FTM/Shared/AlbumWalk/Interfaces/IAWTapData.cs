namespace FTM.Shared.AlbumWalk.Interfaces
{
    /// <summary>The loaded content of a tap file.</summary>
    public interface IAWTapData
    {
        IAWTapFile TapFile { get; }
    }
}
