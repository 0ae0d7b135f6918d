/*
 * Describes the creation, deletion and editing of fact types. The title is an ONode built from the
 * type's name, DatumType.FactType and its ID, and the description uses the FTC, FTD or FTE code
 * with the name.
 */
#region References
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Commands;
using FTM.Shared.Contracts.History;
#endregion
namespace FTM.Data.CommandDescription
{
    internal class FactTypeBuilder : BaseBuilder<IDbFactType>, IFtmHistoryCommandDescBuilder
    {
        public FactTypeBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        {
        }

        protected override void GetDescriptionForAddInternal(IDbFactType factType,
            NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = new ONode(factType.Name, (int)DatumType.FactType, factType.ID);
            descNode = new TNode("FTC", new UNode(factType.Name));
        }

        protected override void GetDescriptionForDeleteInternal(IDbFactType factType,
            NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = new ONode(factType.Name, (int)DatumType.FactType, factType.ID);
            descNode = new TNode("FTD", new UNode(factType.Name));
        }


        protected override void GetDescriptionForEditInternal(IDbFactType factType,
            NewOldData data, out BaseNode titleNode, VariantNode descNode)
        {
            // Only these five columns count. Any number of them changing still yields one FTE
            // entry.
            if (data.IsChanged("Name") || data.IsChanged("ShortName") ||
                data.IsChanged("Abbreviation") || data.IsChanged("FactClass") ||
                data.IsChanged("SentenceFormat"))
            {
                titleNode = new ONode(factType.Name, (int)DatumType.FactType, factType.ID);
                descNode.Add(new TNode("FTE", new UNode(factType.Name)));
            }
            else
            {
                // When none of them changed, the title is null and descNode is left as it was
                // received.
                titleNode = null;
            }
        }

    }
}
