/*
 * Gives the album-walk view of a media item: what the node shows, the media, its album, and the
 * album's files as paths and as media.
 */
using System.Collections.Generic;
using FTM.Shared.AlbumWalk.Interfaces;
using TaldaTor.Shared.Interfaces;

namespace FTM.Shared.AlbumWalk
{
    /// <summary>The album-walk view of a media item.</summary>
    public interface IFTMAwNode
    {
        AlbumWalkNodeType Type { get; }
        IMedia Media { get; }
        IAWTapAlbum AWAlbum { get; }
        IList<string> AlbumMediaFiles { get; }
        IList<IMedia> AlbumTapMediaFiles { get; }
    }
}
