using TaldaTor.Shared;
using TaldaTor.Shared.Interfaces;

namespace FTM.Shared
{
    /// <summary>A person's profile picture: the source media item, cut by a crop shape (none means the whole picture).</summary>
    public interface IFtmCroppedMedia : IMedia
    {
        IMedia SourceMedia { get; }
        ICropShape CropShape { get; }
    }
}
