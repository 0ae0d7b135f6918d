/*
 * Wraps a media item as an album-walk node and classifies it: a tap file, an image file, or
 * otherwise text. Only for tap files does the constructor load extra data: the stored node, its
 * JSON payload mapped into album properties, the media's child items, and the node's media file
 * names resolved under an Albums folder. For other types AWAlbum and both lists stay null.
 */
namespace FTM.Data {
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using FTM.Data.NextDB;
    using FTM.Data.NextDB.Managers;
    using FTM.Shared;
    using FTM.Shared.AlbumWalk;
    using FTM.Shared.AlbumWalk.Interfaces;
    using FTM.Shared.AlbumWalk.SerializationModels;
    using FTM.Shared.AlbumWalk.Utils;
    using TaldaTor.Shared.Interfaces;
    using Newtonsoft.Json;

    public class FtmAlbumWalkNode : IFTMAwNode {

        private readonly DB.IDbAWNode _awNode;

        public AlbumWalkNodeType Type {
            get {
                if (Shared.ImageUtils.IsTap(this.Media.Filename))
                    return AlbumWalkNodeType.AWTap;
                else if (this.Media.FileType == FileTypeEnum.ImageFile)
                    return AlbumWalkNodeType.Image;
                else
                    return AlbumWalkNodeType.Text;
            }
        }

        public IMedia Media { get; }
        public IAWTapAlbum AWAlbum { get; }
        public IList<string> AlbumMediaFiles { get; }
        public IList<IMedia> AlbumTapMediaFiles { get; }

        public FtmAlbumWalkNode(IMedia awMedia, IManagersProvider managersProvider) {
            IDbAWNodeManager dbAawNodeManager = managersProvider.NextDB.DbAwNodeManager;
            IDbAWNodeMediaManager awNodeMediaManager = managersProvider.NextDB.DbAwNodeMediaManager;
            // Media must be set before Type is read on the next line, because Type is recomputed
            // from Media on every read.
            this.Media = awMedia;

            if (this.Type == AlbumWalkNodeType.AWTap) {
                // This lookup is outside the try, so a failure here propagates, and its ID is used
                // for the file list below.
                this._awNode = dbAawNodeManager.GetNode(awMedia);

                AWTapAlbum awAlbum = new AWTapAlbum();
                try {
                    Dictionary<string, string> dict =
                        JsonConvert.DeserializeObject<Dictionary<string, string>>(this._awNode.Payload);

                    this.AWAlbum = AlbumWalkDeserializationUtils.InitializeJsPropFromValues(awAlbum, dict);
                }
                catch (System.Exception) {
                    this.AWAlbum = awAlbum;
                }

                this.AlbumTapMediaFiles = this.Media.ChildMedia;

                string mediaDirectory = managersProvider.NextDB.MediaDirectory;
                string albumDirectory = Path.Combine(mediaDirectory, "Albums");

                // For a media directory "C:\Media" and a node file "a.jpg", the entry becomes
                // "C:\Media\Albums\a.jpg".
                this.AlbumMediaFiles = awNodeMediaManager
                    .GetNodeMedia(this._awNode.ID)
                    .Select(c => Path.Combine(albumDirectory, c.FileName))
                    .ToList();
            }
        }
    }
}
