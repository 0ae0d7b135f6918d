/*
 * Builds history nodes for IDbTag changes. The title is made directly as an ONode from the tag's
 * name, the Tag object type and the tag ID, rather than through CreateOwnerNode. Only a rename
 * produces an edit entry.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Commands;
using TaldaTor.Shared.Data;

namespace FTM.Data.CommandDescription
{
    /// <summary>
    /// Builder pre menovky
    /// </summary>
    internal class TagBuilder : BaseBuilder<IDbTag>, IFtmHistoryCommandDescBuilder
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public TagBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        {
        }

        protected override void GetDescriptionForAddInternal(IDbTag tag, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = new ONode(tag.Name, (int)FtmDataObjectType.Tag, tag.ID);
            descNode = new TNode("TC");
        }

        protected override void GetDescriptionForDeleteInternal(IDbTag tag, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = new ONode(tag.Name, (int)FtmDataObjectType.Tag, tag.ID);
            descNode = new TNode("TD");
        }

        protected override void GetDescriptionForEditInternal(IDbTag tag, NewOldData data, out BaseNode titleNode, VariantNode descNode)
        {
            if (data.IsChanged("Name"))
            {
                titleNode = new ONode(tag.Name, (int)FtmDataObjectType.Tag, tag.ID);
                // Both names come from data, so renaming "A" to "B" records UNode("A") followed by
                // UNode("B").
                descNode.Add(new TNode("TEN", new UNode(data.Old["Name"]), new UNode(data.New["Name"])));
            }
            else
            {
                // A change to any other field leaves the title null and adds nothing.
                titleNode = null;
            }
        }
    }
}
