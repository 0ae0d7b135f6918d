using System.Collections.Generic;
using System.Threading.Tasks;
using TaldaTor.Shared.Interfaces;

namespace FTM.Shared.AlbumWalk.Interfaces
{
    /// <summary>Caches one open tap file per media file path.</summary>
    public interface IAlbumWalkTapFilePool
    {
        /// <summary>The pooled tap file of the media (created on first use), or null without a file name.</summary>
        IAlbumWalkTapFile this[IMedia tapMedia] { get; }

        IAlbumWalkTapFile CreateTemporary(string tapFilePath, IAWTapAlbum album = null,
            IReadOnlyList<Task<IAlbumWalkTapFile>> albumStoriesLazy = null, int indexInAlbum = 0);

        IMedia GetAssociatedMedia(IAlbumWalkTapFile tapFile);

        void Clear();

        void Clear(string tapFilePath);
    }
}
