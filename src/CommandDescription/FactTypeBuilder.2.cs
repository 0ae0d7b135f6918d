/*
 * Describes changes to fact type definitions. Each title is an owner node made from the type's
 * name, the event-list node kind and its ID. An edit is reported, as one entry, only when the
 * name, short name, abbreviation, fact class or sentence format changed; any other edit leaves the
 * title null.
 */
namespace FTM.Data.CommandDescription
{
    using FTM.Data.DB;
    using FTM.Data.NextDB;
    using FTM.Data.NextDB.Commands;
    using FTM.Data.CommandDescription.Nodes;

    internal class FactTypeBuilder : BaseBuilder<IDbFactType>, IFtmHistoryCommandDescBuilder
    {
        public FactTypeBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        { }

        protected override void GetDescriptionForAddInternal(IDbFactType factType, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = new ONode(factType.Name, NodeType.EventList, factType.ID);
            descNode = new TNode("FTC", new UNode(factType.Name));
        }

        protected override void GetDescriptionForDeleteInternal(IDbFactType factType, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = new ONode(factType.Name, NodeType.EventList, factType.ID);
            // The delete template takes no argument because the name already appears in the title
            // node.
            descNode = new TNode("FTD");
        }

        protected override void GetDescriptionForEditInternal(IDbFactType factType, NewOldData data, out BaseNode titleNode, VariantNode descNode)
        {
            if (data.IsChanged("Name") || data.IsChanged("ShortName") || data.IsChanged("Abbreviation") || data.IsChanged("FactClass") || data.IsChanged("SentenceFormat"))
            {
                titleNode = new ONode(factType.Name, NodeType.EventList, factType.ID);
                descNode.Add(new TNode("FTE", new UNode(factType.Name)));
            }
            else
            {
                titleNode = null;
            }
        }
    }
}
