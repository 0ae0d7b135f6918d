/*
 * Describes media links being added or removed. The title names the record the media is linked to
 * rather than the link itself. The description names the media file, which is loaded by its ID
 * because the link only carries MediaFileID.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Commands;
using FTM.Shared.Contracts.History;

namespace FTM.Data.CommandDescription
{
    internal class MediaLinkBuilder : BaseBuilder<IDbMediaLink>, IFtmHistoryCommandDescBuilder
    {
        public MediaLinkBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        {
        }

        protected override void GetDescriptionForAddInternal(IDbMediaLink mediaLink,
            NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(mediaLink.LinkedDataObject);

            // The media file title is fetched through NextDB; a failed lookup passes null on to
            // GetTitle.
            var media = NextDB.DbMediaFileManager.Get(mediaLink.MediaFileID);
            descNode = new TNode("MLC", new UNode(GetTitle(media)));
        }

        protected override void GetDescriptionForDeleteInternal(IDbMediaLink mediaLink,
            NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(mediaLink.LinkedDataObject);

            var media = NextDB.DbMediaFileManager.Get(mediaLink.MediaFileID);
            descNode = new TNode("MLD", new UNode(GetTitle(media)));
        }
    }
}
