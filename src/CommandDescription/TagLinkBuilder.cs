/*
 * Builds history nodes for adding or removing an IDbTagLink, titled by the object the tag is
 * linked to. The linked object's type picks the branch: person, media file or task, tested in that
 * order, each with its own code for add and for delete. Media file and task entries also carry the
 * name of the tag looked up by TagId, while person entries carry no name. Any other linked type
 * yields a null title and a null description.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Commands;
using TaldaTor.Shared.Data;

namespace FTM.Data.CommandDescription
{
    /// <summary>
    /// Builder pre účelové príznaky (odkazy) 
    /// </summary>
    internal class TagLinkBuilder : BaseBuilder<IDbTagLink>, IFtmHistoryCommandDescBuilder
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public TagLinkBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        {
        }

        protected override void GetDescriptionForAddInternal(IDbTagLink tagLink, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            var tag = NextDB.DbTagManager.Get(tagLink.TagId);

            // An object that implements more than one of these interfaces takes the first matching
            // branch.
            if (tagLink.LinkedDataObject is IDbPerson)
            {
                titleNode = CreateOwnerNode(tagLink.LinkedDataObject as IDbPerson);
                descNode = new TNode("TLCB");
            }
            else
            if (tagLink.LinkedDataObject is IDbMediaFile)
            {
                titleNode = CreateOwnerNode(tagLink.LinkedDataObject as IDbMediaFile);
                descNode = new TNode("TLCMC", new UNode(tag.Name));
            }
            else
            if (tagLink.LinkedDataObject is IDbTask)
            {
                titleNode = CreateOwnerNode(tagLink.LinkedDataObject as IDbTask);
                descNode = new TNode("TLCTC", new UNode(tag.Name));
            }
            else
            {
                // Both outputs are set to null because an out parameter must be assigned on every
                // path.
                titleNode = null;
                descNode = null;
            }
        }

        protected override void GetDescriptionForDeleteInternal(IDbTagLink tagLink, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            var tag = NextDB.DbTagManager.Get(tagLink.TagId);

            if (tagLink.LinkedDataObject is IDbPerson)
            {
                titleNode = CreateOwnerNode(tagLink.LinkedDataObject as IDbPerson);
                descNode = new TNode("TLDB");
            }
            else
            if (tagLink.LinkedDataObject is IDbMediaFile)
            {
                titleNode = CreateOwnerNode(tagLink.LinkedDataObject as IDbMediaFile);
                descNode = new TNode("TLDMC", new UNode(tag.Name));
            }
            else
            if (tagLink.LinkedDataObject is IDbTask)
            {
                titleNode = CreateOwnerNode(tagLink.LinkedDataObject as IDbTask);
                descNode = new TNode("TLDTC", new UNode(tag.Name));
            }
            else
            {
                // Mirrors the add case: an unrecognized linked type gives null for both nodes.
                titleNode = null;
                descNode = null;
            }
        }
    }
}
