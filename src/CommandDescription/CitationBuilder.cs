/*
 * Produces the title and description nodes that record an added, deleted or edited IDbSource in
 * the history. Add and delete pair the owner title from CreateOwnerNode with one fixed-code TNode.
 * Edit appends one TNode per changed field to the VariantNode it is given, in the order of the
 * checks, and only then picks the title.
 */
using FTM.Data.CommandDescription.Nodes;
using FTM.Data.DB;
using FTM.Data.NextDB;
using FTM.Data.NextDB.Commands;
using TaldaTor.Shared.Data;

namespace FTM.Data.CommandDescription
{
    internal class CitationBuilder : BaseBuilder<IDbSource>, IFtmHistoryCommandDescBuilder
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public CitationBuilder(IFtmDatabaseNext nextDb)
            : base(nextDb)
        {
        }

        protected override void GetDescriptionForAddInternal(IDbSource citation, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(citation);
            descNode = new TNode("SCC");
        }

        protected override void GetDescriptionForDeleteInternal(IDbSource citation, NewOldData data, out BaseNode titleNode, out BaseNode descNode)
        {
            titleNode = CreateOwnerNode(citation);
            descNode = new TNode("SCD");
        }

        protected override void GetDescriptionForEditInternal(IDbSource citation, NewOldData data, out BaseNode titleNode, VariantNode descNode)
        {
            // zmeny v odkaze
            if (data.IsChanged("PageNumber"))
            {
                // Values are read from the citation object rather than from data, so each entry
                // shows the field as it is after the edit.
                descNode.Add(new TNode("SCED", new UNode(citation.PageNumber)));
            }
            if (data.IsChanged("Comment"))
            {
                descNode.Add(new TNode("SCEC", new UNode(citation.Comment)));
            }
            if (data.IsChanged("Footnote"))
            {
                // The footnote goes inside an FNode for Function.Rtf, whose value FunctionMapping
                // turns into "RTF".
                descNode.Add(new TNode("SCERN", new FNode(Function.Rtf, new UNode(citation.Footnote))));
            }
            if (data.IsChanged("MasterSourceID"))
            {
                descNode.Add(new TNode("SCEMS", new UNode(GetTitle(citation.MasterSource))));
            }
            // Set after the checks, so an edit that changes none of the four fields leaves a null
            // title and adds no entries.
            titleNode = descNode.IsEmpty ? null : CreateOwnerNode(citation);
        }
    }
}
