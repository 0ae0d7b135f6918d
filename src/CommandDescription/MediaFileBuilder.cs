/*
 * Describes media files being created, deleted or edited. A deletion names the file's title, an
 * edit appends one entry per changed column, and the edit title is set only when at least one
 * entry was added.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Commands;
using FTM.Shared.Contracts.History;
using System.IO;

namespace FTM.Data.CommandDescription
{
    internal class MediaFileBuilder : BaseBuilder<IDbMediaFile>, IFtmHistoryCommandDescBuilder
    {
        public MediaFileBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        {
        }

        protected override void GetDescriptionForAddInternal(IDbMediaFile media,
            NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(media);
            descNode = new TNode("MFC");
        }

        protected override void GetDescriptionForDeleteInternal(IDbMediaFile media,
            NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(media);
            descNode = new TNode("MFD", new UNode(GetTitle(media)));
        }

        protected override void GetDescriptionForEditInternal(IDbMediaFile media,
            NewOldData data, out BaseNode titleNode, VariantNode descNode)
        {
            if (data.IsChanged("FileCaption"))
            {
                descNode.Add(new TNode("MFEC", new UNode(media.Caption)));
            }

            if (data.IsChanged("FileName"))
            {
                // Path.GetFileName drops the directories, so only the bare file name appears in
                // the history.
                descNode.Add(new TNode("MFEN", new UNode(Path.GetFileName(media.FileName))));
            }

            if (data.IsChanged("FileDescription"))
            {
                descNode.Add(new TNode("MFEDS", new UNode(media.Description)));
            }

            if (data.IsChanged("FileDate"))
            {
                descNode.Add(new TNode("MFED", new UNode(media.FileDate)));
            }

            // The current state picks the code: MFEPT1 when the file is now private, MFEPT0 when
            // it is not.
            if (data.IsChanged("IsPrivate"))
            {
                if (media.IsPrivate)
                    descNode.Add(new TNode("MFEPT1"));
                else
                    descNode.Add(new TNode("MFEPT0"));
            }

            // A null title marks an edit that touched none of the five reported columns.
            titleNode = descNode.IsEmpty ? null : CreateOwnerNode(media);
        }
    }
}
