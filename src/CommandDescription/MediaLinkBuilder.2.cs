/*
 * Describes adding or removing a link between a media file and another data object. The title
 * comes from the linked object rather than the link itself, and the description names the media
 * file, which is looked up by its ID.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Commands;

namespace FTM.Data.CommandDescription
{
    internal class MediaLinkBuilder : BaseBuilder<IDbMediaLink>, IFtmHistoryCommandDescBuilder
    {
        public MediaLinkBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        {
        }

        protected override void GetDescriptionForAddInternal(IDbMediaLink mediaLink, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            // The owner node is built from the object the media is attached to, so the entry is
            // listed under that object.
            titleNode = CreateOwnerNode(mediaLink.LinkedDataObject);

            var mediaFile = NextDB.DbMediaFileManager.Get(mediaLink.MediaFileID);
            descNode = new TNode("MLC", new UNode(GetTitle(mediaFile)));
        }

        protected override void GetDescriptionForDeleteInternal(IDbMediaLink mediaLink, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(mediaLink.LinkedDataObject);

            // On delete the file is still looked up by MediaFileID, so the description can show
            // the file's title.
            var mediaFile = NextDB.DbMediaFileManager.Get(mediaLink.MediaFileID);
            descNode = new TNode("MLD", new UNode(GetTitle(mediaFile)));
        }
    }
}
