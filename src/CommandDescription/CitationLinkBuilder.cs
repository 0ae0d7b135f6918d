/*
 * Builds history nodes for citation links attached to a fact. Add and delete produce the same
 * shape under different template keys: the citation's title, looked up by SourceID, and the
 * associated fact type's name, which is localized at display time. An edit is described only when
 * one of the four rating-related fields changed, and then without arguments.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Commands;
using FTM.Data.NextDB.Managers;

namespace FTM.Data.CommandDescription
{
    internal class CitationLinkBuilder : BaseBuilder<IDbSourceLink>,IFtmHistoryCommandDescBuilder
    {
        public CitationLinkBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        {
        }

        protected override void GetDescriptionForAddInternal(IDbSourceLink citationLink, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            // AssociatedFact and its FactType are read without a null check, so the link must
            // already be tied to a fact.
            string factName = citationLink.AssociatedFact.FactType.Name;
            titleNode = CreateOwnerNode(citationLink);
            descNode = new TNode("SLC", new UNode(GetTitle(NextDB.DbCitationManager.Get(citationLink.SourceID))), new FNode(Function.LocalizedFactType, new UNode(factName)));
        }

        protected override void GetDescriptionForDeleteInternal(IDbSourceLink citationLink, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            string factName = citationLink.AssociatedFact.FactType.Name;
            titleNode = CreateOwnerNode(citationLink);
            descNode = new TNode("SLD", new UNode(GetTitle(NextDB.DbCitationManager.Get(citationLink.SourceID))), new FNode(Function.LocalizedFactType, new UNode(factName)));
        }

        protected override void GetDescriptionForEditInternal(IDbSourceLink citationLink, NewOldData data, out BaseNode titleNode, VariantNode descNode)
        {
            // Any one of these four changes yields the same single argument-free entry; changes to
            // other fields leave the title null and add nothing.
            if (data.IsChanged("Justification") || data.IsChanged("CalcFlags") || data.IsChanged("Calculated") || data.IsChanged("Stars"))
            {
                titleNode = CreateOwnerNode(citationLink);
                descNode.Add(new TNode("SLERC"));
            }
            else
            {
                titleNode = null;
            }
        }

    }
}
