/*
 * Describes adding, deleting and editing a media file as history nodes. Edit checks caption, file
 * name, description, date and privacy, adds one node per changed column, and leaves the title node
 * null when nothing changed.
 */
using System.IO;
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Commands;
using TaldaTor.Shared.Data;

namespace FTM.Data.CommandDescription
{
    internal class MediaFileBuilder : BaseBuilder<IDbMediaFile>, IFtmHistoryCommandDescBuilder
    {
        public MediaFileBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        {
        }

        protected override void GetDescriptionForAddInternal(IDbMediaFile media, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(media);

            descNode = new TNode("MFC");
        }

        protected override void GetDescriptionForDeleteInternal(IDbMediaFile media, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(media);

            descNode = new TNode("MFD", new UNode(GetTitle(media)));
        }

        protected override void GetDescriptionForEditInternal(IDbMediaFile media, NewOldData data, out BaseNode titleNode, VariantNode descNode)
        {
            // "FileCaption" and "FileDescription" are the column keys in the change dictionaries
            // and are not the property names. They must match the keys exactly, because a key that
            // is not in either dictionary reads as unchanged.
            if (data.IsChanged("FileCaption"))
            {
                descNode.Add(new TNode("MFEC", new UNode(media.Caption)));
            }

            if (data.IsChanged(nameof(media.FileName)))
            {
                // Only the file name part of the path is shown. A change in directory alone still
                // counts as changed but shows the same name.
                descNode.Add(new TNode("MFEN", new UNode(Path.GetFileName(media.FileName))));
            }

            if (data.IsChanged("FileDescription"))
            {
                descNode.Add(new TNode("MFEDS", new UNode(media.Description)));
            }

            if (data.IsChanged(nameof(media.FileDate)))
            {
                descNode.Add(new TNode("MFED", new UNode(media.FileDate)));
            }

            if (data.IsChanged(nameof(media.IsPrivate)))
            {
                // Privacy is recorded as one of two fixed keys with no argument, one for each new
                // state.
                if (media.IsPrivate)
                {
                    descNode.Add(new TNode("MFEPT1"));
                }
                else
                {
                    descNode.Add(new TNode("MFEPT0"));
                }
            }

            titleNode = descNode.IsEmpty ? null : CreateOwnerNode(media);
        }
    }
}
