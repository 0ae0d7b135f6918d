/*
 * Describes adding, removing and editing a citation's link to a fact, naming the citation and the
 * fact type, with the citation as the owner.
 */
namespace FTM.Data.CommandDescription
{
    using FTM.Data.CommandDescription.Nodes;
    using FTM.Data.DB;
    using FTM.Data.NextDB;
    using FTM.Data.NextDB.Commands;
    using TaldaTor.Shared.Localization;

    internal class CitationLinkBuilder : BaseBuilder<IDbSourceLink>, IFtmHistoryCommandDescBuilder
    {
        public CitationLinkBuilder( IFtmDatabaseNext nextDb ) : base(nextDb)
        {

        }

        protected override void GetDescriptionForAddInternal( IDbSourceLink citationLink, NewOldData data, out BaseNode titleNode, out BaseNode descNode )
        {
            // AssociatedFact must not be null. The fact type name is wrapped in an FNode so it is
            // localized when it renders. The owner resolves through the citation, so the
            // description is cancelled while IgnoreOwnedByCitation is active.
            string factType = citationLink.AssociatedFact.FactType.Name;
            titleNode = CreateOwnerNode( citationLink );
            descNode = new TNode( "SLC", new UNode( GetTitle( this.NextDB.DbCitationManager.Get( citationLink.SourceID ) ) ), 
                new FNode( Function.LocalizedFactType, new UNode( factType ) ) );
        }

        protected override void GetDescriptionForDeleteInternal( IDbSourceLink citationLink, NewOldData data, out BaseNode titleNode, out BaseNode descNode )
        {
            string factType = citationLink.AssociatedFact.FactType.Name;
            titleNode = CreateOwnerNode( citationLink );
            descNode = new TNode( "SLD", new UNode( GetTitle( this.NextDB.DbCitationManager.Get( citationLink.SourceID ) ) ), 
                new FNode( Function.LocalizedFactType, new UNode( factType ) ) );
        }

        protected override void GetDescriptionForEditInternal( IDbSourceLink citationLink, NewOldData data, out BaseNode titleNode, VariantNode descNode )
        {
            // Only changes to these four fields produce a description; any other edit leaves the
            // title null and the VariantNode empty, so both strings passed to
            // FtmHistoryCommandDesc.Create are null.
            if (data.IsChanged( "Justification" ) ||
                data.IsChanged( "CalcFlags" ) ||
                data.IsChanged( "Calculated" ) ||
                data.IsChanged( "Stars" ) )
            {
                titleNode = CreateOwnerNode( citationLink );
                descNode.Add( new TNode( "SLERC" ) );
            }
            else
            {
                titleNode = null;
            }
        }
    }
}
